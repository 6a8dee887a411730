/*
 * Signature for handlers that receive each message read from a trace.
 */
namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	internal delegate void LogMessageEventHandler(object sender, LogMessageEventArgs e);
}
