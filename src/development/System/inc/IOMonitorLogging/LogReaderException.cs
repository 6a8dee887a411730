/*
 * Exception that carries a message text together with the error that caused it.
 */
using System;

namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	internal class LogReaderException : Exception
	{
		public LogReaderException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
