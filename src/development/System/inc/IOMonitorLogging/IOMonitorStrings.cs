/*
 * User-facing texts for failures while reading a trace file or one of its events.
 */
namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	internal class IOMonitorStrings
	{
		public const string LogReaderReadMessage = "The trace file could not be read.";
		public const string LogReaderReadOuterXmlMessage = "An event of the trace file could not be read.";
	}
}
