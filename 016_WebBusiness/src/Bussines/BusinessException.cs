/*
 * An exception that carries an integer Code with its message; when no code is given, Code is 2000.
 */
using System;

namespace WebBusiness.Bussines
{
	public class BusinessException : Exception
	{
		public int Code { get; private set; }

		public BusinessException(int code, string message)
			: base(message)
		{
            Code = code;
		}

		public BusinessException(string message)
			: base(message)
		{
			Code = 2000;
		}
	}
}
