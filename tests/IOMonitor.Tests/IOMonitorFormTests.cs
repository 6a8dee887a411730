/*
 * Drives the form on the sample trace and checks the parameter rows shown when a message is
 * selected, including values merged from end messages. It also checks that a saved trace reopens
 * with identical rows.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	public class IOMonitorFormTests
	{
		private static IOMonitorForm Open(string path)
		{
			IOMonitorForm form = new IOMonitorForm();
			// Showing the form creates the list views' handles, which selection changes need
			// before SelectedIndexChanged is raised.
			form.Show();
			form.LoadFile(path);

			return form;
		}

		private static string SelectMessage(IOMonitorForm form, int index)
		{
			((ListView)form.Controls[1]).Items[index].Selected = true;

			string rows = string.Empty;
			foreach(ListViewItem item in ((ListView)form.Controls[0]).Items)
				rows += LogReaderTests.Row(item) + "\n";

			return rows;
		}

		[Fact]
		public void SelectedStartShowsParametersMergedWithItsEnd()
		{
			IOMonitorForm form = Open(LogReaderTests.SamplePath);

			Assert.Contains("|retCount|out: ViUInt32|6\n", SelectMessage(form, 0));
			Assert.Contains("|length|inout: ViInt32/ViInt32|2\n", SelectMessage(form, 2));
			Assert.Contains("|count|inout: ViUInt32/ViUInt32|\n", SelectMessage(form, 2));
			Assert.Contains("|count|out: ViUInt32|\n", SelectMessage(form, 3));
		}

		[Fact]
		public void SavedTraceOpensWithTheSameRows()
		{
			IOMonitorForm form = Open(LogReaderTests.SamplePath);
			string path = Path.GetTempFileName();
			form.SaveFile(path);

			IOMonitorForm reopened = Open(path);
			File.Delete(path);

			// The sample holds four messages, so every row is compared.
			for(int i=0; i<4; i++)
				Assert.Equal(SelectMessage(form, i), SelectMessage(reopened, i));
		}
	}
}
