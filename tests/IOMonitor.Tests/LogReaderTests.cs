/*
 * Reads the sample trace directly through LogReader and collects each message in order. The tests
 * check the messages raised, the parameter rows they produce and the error for a missing file. Row
 * joins the first four columns of a parameter item with '|', a format the form tests share.
 */
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	public class LogReaderTests
	{
		/// <summary>
		/// Resolved against the current directory, which the tests expect to be five levels below
		/// the repository root.
		/// </summary>
		internal const string SamplePath = "../../../../../src/development/System/IOMonitor/trace.xml";

		/// <summary>
		/// xUnit creates a new instance for each test, so this list starts empty every time.
		/// </summary>
		private ArrayList m_messages = new ArrayList();

		private void OnLogMessageRead(object sender, LogMessageEventArgs e)
		{
			m_messages.Add(e.Message);
		}

		private void Load(string path)
		{
			LogReader reader = new LogReader();
			reader.LogMessageRead += new LogMessageEventHandler(OnLogMessageRead);
			reader.LoadFromFile(path);
		}

		internal static string Row(ListViewItem item)
		{
			return item.Text + "|" + item.SubItems[1].Text + "|" + item.SubItems[2].Text + "|" + item.SubItems[3].Text;
		}

		[Fact]
		public void LoadFromFileRaisesEveryEventInOrder()
		{
			Load(SamplePath);

			Assert.Equal(4, m_messages.Count);
			Assert.Equal("viWrite", ((IMessage)m_messages[1]).MessageSource);
			Assert.Equal(MessageType.TransactionInvokeEnd, ((IMessage)m_messages[1]).Type);
			Assert.Equal("viMoveOut32", ((IMessage)m_messages[3]).MessageSource);
			Assert.Equal(MessageType.TransactionInvokeException, ((IMessage)m_messages[3]).Type);
		}

		[Fact]
		public void ParameterRowsShowScalarBufferAndArray()
		{
			Load(SamplePath);

			// A scalar parameter has an empty first column; the buffer shows its trailing
			// non-printable byte as \x0A.
			Assert.Equal("|vi|in: ViSession|1", Row(((LogParameter)((LogMessage)m_messages[0]).Parameters[0]).GetParameterListViewItem()));
			Assert.Equal("Buffer|buf|in: ViByte_Array|*IDN?\\x0A", Row(((LogParameter)((LogMessage)m_messages[0]).Parameters[1]).GetParameterListViewItem()));
			Assert.Equal("Array|buf32|in: ViUInt32[]|16......", Row(((LogParameter)((LogMessage)m_messages[2]).Parameters[2]).GetParameterListViewItem()));
		}

		[Fact]
		public void MissingFileGivesFileLoadException()
		{
			Assert.Throws<FileLoadException>(delegate { Load("missing.xml"); });
		}
	}
}
