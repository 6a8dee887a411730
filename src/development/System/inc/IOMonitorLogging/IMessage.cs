/*
 * Source name and message type shared by trace messages.
 */
namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	internal interface IMessage
	{
		string MessageSource { get; }
		MessageType Type { get; }
	}
}
