/*
 * Runs as a test harness for the SybeVo FontDialog. The Dialog button copies the search path, file
 * extension, name-only flag and the sample's current font into a new dialog. On OK it shows the
 * chosen name, family, path and font. The ReadFont button reports whether ReadFont succeeded. On
 * load, the form displays the current culture.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

namespace FontDialogRunner2 {
	public partial class Form1 : Form {
		public Form1() {
			InitializeComponent();
		}
		private void MenuExit_Click(object sender, EventArgs e) {
			this.Close();
		}
		private void Dialog_Click(object sender, EventArgs e) {
			SybeVo.Windows.Forms.FontDialog fd = new SybeVo.Windows.Forms.FontDialog();
			fd.SearchPath = SearchPath.Text;
			fd.FontFileExt = FontFileExt.Text;
			fd.FontNameOnly = FontNameOnly.Checked;
			fd.SelectedFont = FontSample.Font;
			if (fd.ShowDialog() == DialogResult.OK) {
				MessageBox.Show("Selected!");
				FontName.Text = fd.FontName + ":" + fd.FontNameID.FamilyName;
				FontPath.Text = fd.FontPath;
				FontSample.Font = fd.SelectedFont;
			} else {
				MessageBox.Show("Cancel!");
			}
			// Disposed only after the OK branch has finished reading the dialog's results.
			fd.Dispose();

		}

		private void Form1_Load(object sender, EventArgs e) {
			CultureInfo c = CultureInfo.CurrentCulture;
			CultureText.Text = c.Name;
			// The format "x4" gives lowercase hex padded to four digits, so 1033 is shown as
			// "0409".
			LCIDText.Text = c.LCID.ToString("x4");
		}
		private void ReadFont_Click(object sender, EventArgs e) {
			SybeVo.Windows.Forms.FontDialog fd = new SybeVo.Windows.Forms.FontDialog();
			// The wait cursor covers only the ReadFont call and is restored before disposal.
			Cursor.Current = Cursors.WaitCursor;
			if (fd.ReadFont()) {
				MessageBox.Show("Font read Success");
			} else {
				MessageBox.Show("Font read Fail");
			}
			Cursor.Current = Cursors.Default;
			fd.Dispose();
		}
	}

}
