/*
 * Shared response envelope: BaseResponse carries an outcome and an optional error, TypedResponse
 * adds a value, and ListedResponse makes that value an array with paging data.
 */
namespace NewCentralApiClient.Models
{
	public class ErrorModel
	{
		#region Codeset

		/// <summary>
		/// Starts as "001" unless something sets it.
		/// </summary>
		public string Code { get; set; } = "001";

		public string Message { get; set; }

		#endregion
	}

	public class FailedItem
	{
		public ErrorModel Error { get; set; }

		public string Identifier { get; set; }
	}

	/// <summary>
	/// Only Error and NotImplemented make ThrowIfFail throw; the other outcomes pass through
	/// without an exception.
	/// </summary>
	public enum EActionResult
	{
		Success,
		Error,
		NotImplemented,
		NoData,
		Partial
	}

	public class BaseResponse
	{
		public EActionResult Result { get; set; }

		public ErrorModel Error { get; set; }
	}

	public class TypedResponse<T> : BaseResponse
	{
		public T Value { get; set; }

	}

	public class PageResult
	{
		public int Page { get; set; }

		public int PageSize { get; set; }

		public int Count { get; set; }
	}

	public class ListedResponse<T> : TypedResponse<T[]>
	{
		public PageResult Paging { get; set; }
	}
}
