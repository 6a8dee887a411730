/*
 * Member names are the Type attribute text in trace files.
 */
namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	internal enum MessageType
	{
		TransactionInvokeStart,
		TransactionInvokeEnd,
		TransactionInvokeException
	}
}
