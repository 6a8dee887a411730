using System;
using System.Windows.Forms;

namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	internal class IOMonitorForm : Form
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.Run(new IOMonitorForm());
		}
	}
}
