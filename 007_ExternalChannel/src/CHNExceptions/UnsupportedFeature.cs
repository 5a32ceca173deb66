using System;

namespace ExternalChannel.CHNExceptions
{
	/// <summary>
	/// Excepción para marcar funcionalidades no soportadas por el canal
	/// </summary>
	public class UnsupportedFeature : Exception
	{
		/// <summary>
		/// Thrown to mark a feature the channel does not support.
		/// </summary>
		public UnsupportedFeature(string message) : base(message) { }
	}
}
