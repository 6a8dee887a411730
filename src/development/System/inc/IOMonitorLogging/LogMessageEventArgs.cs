/*
 * Carries one log message, with its source text and message type, to handlers of the
 * LogMessageRead event.
 */
namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	internal struct LogMessageEventArgs
	{
		public string MessageSource;
		public MessageType MessageType;
		public IMessage Message;

		public LogMessageEventArgs(string messageSource, MessageType messageType, IMessage message)
		{
			MessageSource = messageSource;
			MessageType = messageType;
			Message = message;
		}
	}
}
