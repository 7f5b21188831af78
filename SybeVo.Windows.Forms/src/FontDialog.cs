/*
 * Implements a modal form where the user picks a font, style, size, strikeout and underline, with
 * a preview label that updates on each change. On first activation it finds font files under the
 * semicolon-separated SearchPath folders and parses them with OpenTypeFontReader. It sorts them
 * and fills FontList. After that, FontList, FontFiles and FontNameIDs are parallel: index i in one
 * matches index i in the others. Callers may set SelectedFont, SearchPath, FontFileExt and
 * FontNameOnly before showing it. On an accepting close, Form_Closing builds SelectedFont from the
 * controls and copies FontNameID, FontName and FontPath from the parallel lists at
 * FontList.SelectedIndex.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SybeVo.WMDevice.FontDialog;

namespace SybeVo.Windows.Forms
{
	/// <summary>
	/// Font Dialog
	/// </summary>
	public class FontDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// FontList's selected index is also the index into FontFiles and FontNameIDs, so all three
		/// must be filled in the same order.
		/// </summary>
		private System.Windows.Forms.Label FontListLabel;
		private System.Windows.Forms.ComboBox FontList;
		private System.Windows.Forms.Label FontSizeLabel;
		private System.Windows.Forms.TextBox FontSize;
		private System.Windows.Forms.ComboBox FontSizeList;
		private System.Windows.Forms.ComboBox FontStyleList;
		private System.Windows.Forms.CheckBox Strikethrough;
		private System.Windows.Forms.CheckBox Underline;
		private System.Windows.Forms.Label FontPreview;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem MenuAction;
		private System.Windows.Forms.MenuItem MenuCancel;

		/// <summary>
		/// Each semicolon-separated pattern is passed to DirectoryInfo.GetFiles in every searched
		/// folder.
		/// </summary>
		public string FontFileExt = "*.ttf;*.ttc;*.ac3";
		/// <summary>
		/// Serves as input and output: if set before showing, the first activation preselects
		/// controls from it; after an accepting close it holds a new Font built from the controls.
		/// </summary>
		public System.Drawing.Font SelectedFont;
		public string FontName = "";
		public string FontPath = "";
		/// <summary>
		/// Semicolon-separated folder list; folders that do not exist are skipped.
		/// </summary>
		public string SearchPath = @"\Windows";
		/// <summary>
		/// When true, ChangeFormState disables every control except FontList, so only the font name
		/// can change.
		/// </summary>
		public bool FontNameOnly;

		/// <summary>
		/// Built once in the constructor; InitializeComponent reads its strings for labels, style
		/// items and menu text.
		/// </summary>
		private LoadString ls;
		public NameID FontNameID;

		private List<FileInfo> FontFileInfo = new List<FileInfo>();
		private List<OpenTypeFont> FontFiles = new List<OpenTypeFont>();
		private List<NameID> FontNameIDs = new List<NameID>();
		/// <summary>
		/// True once the initial selection has been applied for the current showing, so later
		/// activations keep the user's edits.
		/// </summary>
		private bool FontListSet;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public FontDialog()
		{
			// Must run before InitializeComponent, which reads ls for every caption.
			ls = new LoadString(
				PlatformInfo.GetPlatform(),
				PlatformInfo.GetPlatformEdition(PlatformInfo.GetPlatform())
				);

			InitializeComponent();

			// Arrow-key focus cycling is bound only when the platform is not Smartphone.
			if (PlatformInfo.GetPlatform() != PlatformInfo.Platform.Smartphone)
			{
				BindKeyEvent();
			}
		}
		#region Designer
		/// <summary>
		/// Create and set up controls used in this dialog
		/// </summary>
		private void InitializeComponent()
		{
			this.FontListLabel = new System.Windows.Forms.Label();
			this.FontList = new System.Windows.Forms.ComboBox();
			this.FontSizeLabel = new System.Windows.Forms.Label();
			this.FontPreview = new System.Windows.Forms.Label();
			this.FontSize = new System.Windows.Forms.TextBox();
			this.FontSizeList = new System.Windows.Forms.ComboBox();
			this.FontStyleList = new System.Windows.Forms.ComboBox();
			this.Strikethrough = new System.Windows.Forms.CheckBox();
			this.Underline = new System.Windows.Forms.CheckBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.MenuAction = new System.Windows.Forms.MenuItem();
			this.MenuCancel = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// FontListLabel
			// 
			this.FontListLabel.Parent = this;
			// 
			// FontSizeLabel
			// 
			this.FontSizeLabel.Parent = this;
			// 
			// FontPreview
			// 
			this.FontPreview.Parent = this;
			// 
			// FontList
			// 
			this.FontList.Parent = this;
			// 
			// FontStyleList
			// 
			this.FontStyleList.Parent = this;
			// 
			// FontSize
			// 
			this.FontSize.Parent = this;
			// 
			// FontSizeList
			// 
			this.FontSizeList.Parent = this;
			// 
			// Strikethrough
			// 
			this.Strikethrough.Parent = this;
			// 
			// Underline
			// 
			this.Underline.Parent = this;

			// 
			// FontListLabel
			// 
			this.FontListLabel.Text = ls.Font;
			this.FontListLabel.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Regular);
			this.FontListLabel.Bounds = new System.Drawing.Rectangle(4, 5, 69, 45);

			// 
			// FontList
			// 
			this.FontList.SelectedIndexChanged += new System.EventHandler(this.FontList_SelectedIndexChanged);
			this.FontList.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Regular);
			this.FontList.Bounds = new System.Drawing.Rectangle(79, 3, 125, 22);

			// 
			// FontStyleList
			// 
			this.FontStyleList.Items.Add(ls.Regular);
			this.FontStyleList.Items.Add(ls.Bold);
			this.FontStyleList.Items.Add(ls.Italic);
			this.FontStyleList.Items.Add(ls.BoldItalic);
			this.FontStyleList.SelectedIndexChanged += new System.EventHandler(this.FontStyleList_SelectedIndexChanged);
			this.FontStyleList.SelectedIndex = 0;
			this.FontStyleList.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Regular);
			this.FontStyleList.Bounds = new System.Drawing.Rectangle(79, 28, 125, 22);

			// 
			// FontSizeLabel
			// 
			this.FontSizeLabel.Text = ls.Size;
			this.FontSizeLabel.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Regular);
			this.FontSizeLabel.Bounds = new System.Drawing.Rectangle(4, 55, 69, 45);

			// 
			// FontSize
			// 
			this.FontSize.TextChanged += new System.EventHandler(this.FontSize_TextChanged);
			this.FontSize.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Regular);
			this.FontSize.Bounds = new System.Drawing.Rectangle(79, 53, 51, 21);

			// 
			// FontSizeList
			// 
			this.FontSizeList.Items.Add("7");
			this.FontSizeList.Items.Add("8");
			this.FontSizeList.Items.Add("9");
			this.FontSizeList.Items.Add("10");
			this.FontSizeList.Items.Add("11");
			this.FontSizeList.Items.Add("12");
			this.FontSizeList.Items.Add("14");
			this.FontSizeList.Items.Add("16");
			this.FontSizeList.Items.Add("18");
			this.FontSizeList.Items.Add("20");
			this.FontSizeList.Items.Add("22");
			this.FontSizeList.Items.Add("24");
			this.FontSizeList.Items.Add("26");
			this.FontSizeList.Items.Add("28");
			this.FontSizeList.Items.Add("36");
			this.FontSizeList.Items.Add("48");
			this.FontSizeList.Items.Add("72");
			this.FontSizeList.SelectedIndexChanged += new System.EventHandler(this.FontSizeList_SelectedIndexChanged);
			this.FontSizeList.SelectedIndex = 3;
			this.FontSizeList.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Regular);
			this.FontSizeList.Bounds = new System.Drawing.Rectangle(136, 53, 68, 22);

			// 
			// Strikethrough
			// 
			this.Strikethrough.Text = ls.Strikethrough;
			this.Strikethrough.CheckStateChanged += new System.EventHandler(this.Strikethrough_CheckStateChanged);
			this.Strikethrough.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Regular);
			this.Strikethrough.Bounds = new System.Drawing.Rectangle(79, 76, 125, 20);

			// 
			// Underline
			// 
			this.Underline.Text = ls.Underline;
			this.Underline.CheckStateChanged += new System.EventHandler(this.Underline_CheckStateChanged);
			this.Underline.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Regular);
			this.Underline.Bounds = new System.Drawing.Rectangle(79, 99, 125, 20);

			// 
			// FontPreview
			// 
			this.FontPreview.Text = ls.FontPreview;
			this.FontPreview.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 9F, System.Drawing.FontStyle.Regular);
			this.FontPreview.Bounds = new System.Drawing.Rectangle(3, 122, 234, 135);
			// 
			// MenuAction
			// 
			this.MenuAction.Text = ls.Select;
			this.MenuAction.Click += new System.EventHandler(this.MenuAction_Click);
			// 
			// MenuCancel
			// 
			this.MenuCancel.Text = ls.Cancel;
			this.MenuCancel.Click += new System.EventHandler(this.MenuCancel_Click);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.MenuAction);
			this.mainMenu1.MenuItems.Add(this.MenuCancel);
			// 
			// FontDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = false;
			this.Menu = this.mainMenu1;
			this.Text = ls.Font;
			this.Activated += new System.EventHandler(this.Form_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form_Closing);
			this.ResumeLayout(false);
		}
		#endregion
		#region Events
		/// <summary>
		/// Form Activated
		/// </summary>
		private void Form_Activated(object sender, System.EventArgs e)
		{
			this.Resize += new System.EventHandler(this.Form_Resize);
			// Stretches controls to the current client width before Update paints them.
			SetForm();
			this.Update();
			Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			// Reapplied on each activation so a FontNameOnly set between showings takes effect.
			ChangeFormState();

			// Fonts are read only on the first activation; later activations reuse the parsed list.
			if (FontFiles.Count < 1)
			{
				// On failure the result is set to Abort, so Form_Closing skips reading the
				// controls.
				if (!ReadFont())
				{
					MessageBox.Show(ls.FontReadError);
					Cursor.Current = Cursors.Default;
					this.DialogResult = DialogResult.Abort;
					this.Close();
					return;
				}
			}

			// Runs after ReadFont so FontList already holds entries; with a null font it selects
			// the first entry and leaves size and style at the designer defaults. Only the first
			// activation of each showing selects, so a later one keeps the user's choice.
			if (!FontListSet)
				SetFontList(SelectedFont);
			FontListSet = true;

			Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Set default values from SelectedFont
		/// </summary>
		private void SetFontList(System.Drawing.Font font)
		{
			if(font == null)
			{
				// Selecting an index raises SelectedIndexChanged, which refreshes the preview.
				FontList.SelectedIndex = 0;
				return;
			}
			// The name comparison is exact and case-sensitive; if nothing matches, the last pass
			// selects entry 0. On an empty list the loop body never runs and nothing is selected.
			for(int i=0; i < FontList.Items.Count; i++)
			{
				if (FontList.Items[i].ToString().Equals(font.Name))
				{
					FontList.SelectedIndex = i;
					break;
				}
				else if (i == FontList.Items.Count - 1)
				{
					FontList.SelectedIndex = 0;
					break;
				}
			}

			// The text comes from current-culture formatting. For 10F, "10" matches a list item.
			// For 10.5F, no item matches, so the list falls back to index 3 ("10") while the text
			// box still receives "10.5". The text is set after the index because the list's change
			// handler overwrites FontSize.Text.
			string fontsize = font.Size.ToString();
			for(int i=0 , len = FontSizeList.Items.Count; i < len; i++)
			{
				if (FontSizeList.Items[i].ToString().Equals(fontsize))
				{
					FontSizeList.SelectedIndex = i;
					FontSize.Text = fontsize;
					break;
				}
				else if (i == FontSizeList.Items.Count - 1)
				{
					FontSizeList.SelectedIndex = 3;
					FontSize.Text = fontsize;
					break;
				}
			}

			// Later checks override earlier ones, so bold plus italic ends at 3. A font with
			// neither keeps the current index, which is 0 from the designer. The checkboxes are
			// only ever set, not cleared.
			if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold ) FontStyleList.SelectedIndex = 1;
			if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic ) FontStyleList.SelectedIndex = 2;
			if (((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
				&&((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
				) FontStyleList.SelectedIndex = 3;
			if ((font.Style & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout) Strikethrough.Checked = true;
			if ((font.Style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline) Underline.Checked = true;

		}

		/// <summary>
		/// Closing Form
		/// </summary>
		private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// None counts as accepting, so closing by other means also reads the controls; Cancel
			// and Abort leave the public fields unchanged.
			if (this.DialogResult == DialogResult.None || this.DialogResult == System.Windows.Forms.DialogResult.OK)
			{
			// Any exception cancels the close and refocuses the size list. For example, a
			// non-numeric size makes Convert.ToSingle throw inside GetSelectedFont.
			try{
				SelectedFont = GetSelectedFont();
				// Relies on the parallel-list invariant.
				FontNameID = FontNameIDs[FontList.SelectedIndex];
				FontName = FontList.Text;
				FontPath = FontFiles[FontList.SelectedIndex].FontPath;
			}
			catch
			{
				MessageBox.Show(ls.FontSizeError);
				FontSizeList.Focus();
				e.Cancel = true;
			}
			}
			// Showing the dialog again selects from SelectedFont anew.
			FontListSet = e.Cancel;
		}

		/// <summary>
		/// Resize Form
		/// </summary>
		private void Form_Resize(object sender, System.EventArgs e)
		{
			SetForm();
		}

		/// <summary>
		/// Set form position
		/// </summary>
		private void SetForm()
		{
			// The label's left margin (4) is reused as the right margin and as the gap between the
			// two size controls.
			int width, height, side;
			width = this.ClientSize.Width;
			height = this.ClientSize.Height;
			side = FontListLabel.Left;

			FontList.Size = new Size(width - FontList.Left - side, FontList.Height);
			FontStyleList.Size = new Size(width - FontStyleList.Left - side, FontStyleList.Height);
			// With width 240, the text box gets (240-79)/2-4 = 76 and ends at 155. The size list
			// starts at 159 and is 240-155-8 = 77 wide, ending at the same 4-pixel right margin.
			FontSize.Size = new Size((width - FontSize.Left)/ 2 - side, FontSize.Height);
			FontSizeList.Bounds = new Rectangle(FontSize.Right + side, FontSizeList.Top, width - FontSize.Right - side - side, FontSizeList.Height);
			Strikethrough.Size = new Size(width - Strikethrough.Left - side, Strikethrough.Height);
			Underline.Size = new Size(width - Underline.Left - side, Underline.Height);
			// The preview uses its own left offset as the right margin and the label's top (5) as
			// the bottom margin. With height 268, it is 268-122-5 = 141 tall.
			FontPreview.Size = new Size(width - FontPreview.Left - FontPreview.Left, height - FontPreview.Top - FontListLabel.Top);
		}

		/// <summary>
		/// Change form state
		/// </summary>
		private void ChangeFormState()
		{
			// Only disables; clearing the flag later does not re-enable the controls.
			if (FontNameOnly)
			{
			    FontSize.Enabled            = false;
			    FontSizeList.Enabled        = false;
				FontStyleList.Enabled       = false;
				Strikethrough.Enabled       = false;
				Underline.Enabled           = false;
			}
		}

		/// <summary>
		/// Bind KeyDown events of the controls.
		/// </summary>
		private void BindKeyEvent()
		{
			// Left and Right move focus around the ring FontList, FontStyleList, FontSize,
			// FontSizeList, Strikethrough, Underline and back to FontList.
			this.FontList.KeyDown += new KeyEventHandler(FontList_KeyDown);
			this.FontStyleList.KeyDown += new KeyEventHandler(FontStyleList_KeyDown);
			this.FontSize.KeyDown += new KeyEventHandler(FontSize_KeyDown);
			this.FontSizeList.KeyDown += new KeyEventHandler(FontSizeList_KeyDown);
			this.Strikethrough.KeyDown += new KeyEventHandler(Strikethrough_KeyDown);
			this.Underline.KeyDown += new KeyEventHandler(Underline_KeyDown);
		}

		/// <summary>
		/// "FontList" KeyDown event
		/// </summary>
		private void FontList_KeyDown(object sender, KeyEventArgs e)
		{
			switch(e.KeyData)
			{
				case Keys.Right:
					// Marking the key handled keeps the combo box from acting on it.
					e.Handled = true;
					FontStyleList.Focus();
					break;
				case Keys.Left:
					e.Handled = true;
					Underline.Focus();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// "FontStyleList" KeyDown event
		/// </summary>
		private void FontStyleList_KeyDown(object sender, KeyEventArgs e)
		{
			switch(e.KeyData)
			{
				case Keys.Right:
					e.Handled = true;
					FontSize.Focus();
					break;
				case Keys.Left:
					e.Handled = true;
					FontList.Focus();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// "FontSize" KeyDown event
		/// </summary>
		private void FontSize_KeyDown(object sender, KeyEventArgs e)
		{
			switch(e.KeyData)
			{
				case Keys.Right:
					e.Handled = true;
					FontSizeList.Focus();
					break;
				case Keys.Left:
					e.Handled = true;
					FontStyleList.Focus();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// "FontSizeList" KeyDown event
		/// </summary>
		private void FontSizeList_KeyDown(object sender, KeyEventArgs e)
		{
			switch(e.KeyData)
			{
				case Keys.Right:
					e.Handled = true;
					Strikethrough.Focus();
					break;
				case Keys.Left:
					e.Handled = true;
					FontSize.Focus();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// "Strikethrough" KeyDown event
		/// </summary>
		private void Strikethrough_KeyDown(object sender, KeyEventArgs e)
		{
			switch(e.KeyData)
			{
				case Keys.Right:
					Underline.Focus();
					break;
				case Keys.Left:
					FontSizeList.Focus();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// "Underline" KeyDown event
		/// </summary>
		private void Underline_KeyDown(object sender, KeyEventArgs e)
		{
			switch(e.KeyData)
			{
				case Keys.Right:
					e.Handled = true;
					FontList.Focus();
					break;
				case Keys.Left:
					e.Handled = true;
					Strikethrough.Focus();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// "FontList" SelectedIndexChanged event
		/// </summary>
		private void FontList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			PreviewFont();
		}

		/// <summary>
		/// "FontSize" TextChanged event
		/// </summary>
		private void FontSize_TextChanged(object sender, System.EventArgs e)
		{
			PreviewFont();
		}
		
		/// <summary>
		/// "FontSizeList" SelectedIndexChanged event
		/// </summary>
		private void FontSizeList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Copying the list text makes FontSize.Text the only size source for GetSelectedFont.
			// That assignment also raises FontSize_TextChanged, so the preview is rebuilt twice.
			FontSize.Text = FontSizeList.Text;
			PreviewFont();
		}
		
		/// <summary>
		/// "FontStyleList" SelectedIndexChanged event
		/// </summary>
		private void FontStyleList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			PreviewFont();
		}
		
		/// <summary>
		/// "Strikethrough" CheckStateChanged event
		/// </summary>
		private void Strikethrough_CheckStateChanged(object sender, System.EventArgs e)
		{
			PreviewFont();
		}

		/// <summary>
		/// "Underline" CheckStateChanged event
		/// </summary>
		private void Underline_CheckStateChanged(object sender, System.EventArgs e)
		{
			PreviewFont();
		}

		/// <summary>
		/// Set focus on "FontList"
		/// </summary>
		private void FontList_Focus()
		{
			FontList_Focus(0);
		}

		/// <summary>
		/// Set focus on "FontList"
		/// </summary>
		private void FontList_Focus(int index)
		{
			// Clamps into the item range; on an empty list the index becomes -1.
			if ( index < 0)
				index = 0;

			if ( index >= FontList.Items.Count )
				index = FontList.Items.Count - 1;

			FontList.SelectedIndex = index;
			FontList.Focus();
		}

		/// <summary>
		/// "FontList" can focus top?
		/// </summary>
		private bool FontList_FocusTop()
		{
			// True on the first item and when nothing is selected (-1).
			if (FontList.SelectedIndex < 1)
				return true;
			else
				return false;
		}

		/// <summary>
		/// "FontList" can focus bottom?
		/// </summary>
		private bool FontList_FocusBottom()
		{
			// True on the last item, and also on an empty list, where -1 >= -1.
			if (FontList.SelectedIndex >= FontList.Items.Count - 1)
				return true;
			else
				return false;
		}

		/// <summary>
		/// "Select" Menu clicked
		/// </summary>
		private void MenuAction_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modal form closes it, which runs Form_Closing and its
			// validation.
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// "Cancel" Menu clicked
		/// </summary>
		private void MenuCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}
		#endregion
		#region Methods
		/// <summary>
		/// Reads TrueType file.
		/// </summary>
		public bool ReadFont()
		{
			// The order matters: files must be found before parsing, and parsing sorts FontFiles
			// before SetFontList mirrors it into FontList.
			try
			{
				FindFontFiles();
				ReadFontFiles();
				SetFontList();

				// An empty result counts as failure, so the dialog aborts instead of showing an
				// empty list.
				if (FontFiles.Count < 1)
					return false;

			}
			catch(Exception ex)
			{
				// The exception text is shown here, and the caller in Form_Activated then shows
				// its own read-error message.
				MessageBox.Show(ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Find TrueType files
		/// </summary>
		private void FindFontFiles()
		{
			string[] path = SearchPath.Split(';');
			string[] fileExt = FontFileExt.Split(';');
			DirectoryInfo dInfo;

			FontFileInfo.Clear();
			for (int l= 0; l < path.Length; l++)
			{
				// Missing folders are skipped without error.
				dInfo = new DirectoryInfo(path[l]);
				if (dInfo.Exists)
				{
					for (int r = 0; r < fileExt.Length; r++)
					{
						FontFileInfo.AddRange(dInfo.GetFiles(fileExt[r]));
					}
				}
			}
		}

		/// <summary>
		/// Parse TrueType files
		/// </summary>
		private void ReadFontFiles()
		{
			FontFiles.Clear();
			OpenTypeFontReader reader;
			foreach(FileInfo ffile in FontFileInfo)
			{
				reader = new OpenTypeFontReader(ffile.FullName);
				// Read returns a sequence, and all of it is appended for this one file.
				FontFiles.AddRange(reader.Read());
			}
			// Sorts by full name from the default name record, falling back to the current-culture
			// name when it is empty, in ascending order.
			FontFiles.Sort(delegate(OpenTypeFont left, OpenTypeFont right) {
				string leftFontName = left.DefaultNameID.FullFontName.Equals(string.Empty) ? left.CurrentCultureNameID.FullFontName: left.DefaultNameID.FullFontName;
				string rightFontName = right.DefaultNameID.FullFontName.Equals(string.Empty) ? right.CurrentCultureNameID.FullFontName: right.DefaultNameID.FullFontName;
				// Uses culture-sensitive string comparison.
				return leftFontName.CompareTo(rightFontName);
			});
		}

		/// <summary>
		/// Makes an entry in the FontEnumDialog
		/// </summary>
		private void SetFontList()
		{
			FontNameIDs.Clear();
			foreach (OpenTypeFont font in FontFiles)
			{
				// The displayed name prefers the current-culture name, while the sort key prefers
				// the default name, so the visible order follows default names.
				if ((font.CurrentCultureNameID.FullFontName != null) && !font.CurrentCultureNameID.FullFontName.Equals(string.Empty))
				{
					FontList.Items.Add(font.CurrentCultureNameID.FullFontName);
					FontNameIDs.Add(font.CurrentCultureNameID);
				}
				else
				{
					FontList.Items.Add(font.DefaultNameID.FullFontName);
					FontNameIDs.Add(font.DefaultNameID);
				}
			}
		}

		/// <summary>
		/// Selected font preview
		/// </summary>
		private void PreviewFont()
		{
			// Any exception is ignored so typing an incomplete or non-numeric size leaves the last
			// good preview in place. The font replaced is disposed, unless the label still kept it
			// (a new font equal to it is not taken) or inherited it from the form.
			try
			{
				Font previous = FontPreview.Font;
				FontPreview.Font = GetSelectedFont();
				if (FontPreview.Font != previous && previous != this.Font)
					previous.Dispose();
			}
			catch
			{}
		}

		/// <summary>
		/// Get SelectedFont
		/// </summary>
		/// <returns>Font</returns>
		private Font GetSelectedFont()
		{
			// Reads the size from the text box, so typed sizes not in the list are honoured.
			// Convert.ToSingle throws on empty or non-numeric text, which callers catch.
			return new Font(FontList.Text, Convert.ToSingle(FontSize.Text), GetSelectedFontStyle());
		}

		/// <summary>
		/// Get FontStyle
		/// </summary>
		/// <returns>FontStyle</returns>
		private FontStyle GetSelectedFontStyle()
		{
			FontStyle fs = System.Drawing.FontStyle.Regular;

			// Cases follow the order of items added in InitializeComponent: Regular, Bold, Italic,
			// Bold Italic. An index of -1 falls to Regular. For example, index 3 with Underline
			// checked gives Bold | Italic | Underline.
			switch (FontStyleList.SelectedIndex)
			{
				case 1:
					fs |= System.Drawing.FontStyle.Bold;
					break;
				case 2:
					fs |= System.Drawing.FontStyle.Italic;
					break;
				case 3:
					fs |= FontStyle.Bold | FontStyle.Italic;
					break;
				default:
					break;
			}
			if(Strikethrough.Checked)
				fs |= System.Drawing.FontStyle.Strikeout;
			if(Underline.Checked)
				fs |= System.Drawing.FontStyle.Underline;

			return fs;
		}
		#endregion

	}
}
