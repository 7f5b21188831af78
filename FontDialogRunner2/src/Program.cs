/*
 * Entry point that runs Form1 as the main window on an MTA thread.
 */
using System;
using System.Windows.Forms;

namespace FontDialogRunner2 {
	static class Program {
		[MTAThread]
		static void Main() {
			Application.Run(new Form1());
		}
	}
}
