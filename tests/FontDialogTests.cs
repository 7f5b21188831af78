using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using FontDialogRunner2;
using SybeVo.Windows.Forms;
using SybeVo.WMDevice.FontDialog;
using Xunit;

// The dialogs share one UI thread's forms and the current culture, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SybeVo.Windows.Forms.Tests
{
	/// <summary>
	/// Reading font files: the folders searched and the names read.
	/// </summary>
	public class FontTests
	{
		internal const string DejaVu = "/usr/share/fonts/truetype/dejavu";
		const string MicroHei = "/usr/share/fonts/truetype/wqy/wqy-microhei.ttc";

		[Fact]
		public void ReadFontIsTrueOnlyWhereTheFoldersHoldFonts()
		{
			string empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
			Assert.True(new FontDialog { SearchPath = empty + ";" + DejaVu }.ReadFont());
			Assert.False(new FontDialog { SearchPath = empty + ";" + empty + "/missing" }.ReadFont());
		}

		[Fact]
		public void CollectionGivesEachFontItsNameInTheCurrentCulture()
		{
			CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
			OpenTypeFont[] fonts = new OpenTypeFontReader(MicroHei).Read();
			Assert.Equal(new[]{"文泉驿微米黑", "文泉驿等宽微米黑"}, fonts.Select(f => f.CurrentCultureNameID.FullFontName));
			Assert.Equal(new[]{"WenQuanYi Micro Hei", "WenQuanYi Micro Hei Mono"}, fonts.Select(f => f.DefaultNameID.FullFontName));
			Assert.All(fonts, f => Assert.Equal(MicroHei, f.FontPath));
		}

		[Fact]
		public void SingleFontInTheInvariantCultureHasTheDefaultNamesOnly()
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			OpenTypeFont font = Assert.Single(new OpenTypeFontReader(DejaVu + "/DejaVuSans.ttf").Read());
			Assert.Equal("DejaVu Sans", font.DefaultNameID.FullFontName);
			Assert.Equal("Book", font.DefaultNameID.SubFamilyName);
			Assert.Equal("", font.CurrentCultureNameID.FullFontName);
		}

		[Fact]
		public void SymbolFontNamesAreReadAsUtf16()
		{
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			// A symbol font with one table, "name", at 28, holding one full name for platform 3,
			// encoding 0, language 0409.
			byte[] text = Encoding.BigEndianUnicode.GetBytes("Symbol Test");
			List<byte> bytes = new List<byte>();
			Action<int[]> words = ws => Array.ForEach(ws, w => bytes.AddRange(new[]{(byte)(w >> 8), (byte)w}));
			words(new[]{1, 0, 1, 16, 0, 0});
			bytes.AddRange(Encoding.ASCII.GetBytes("name"));
			words(new[]{0, 0, 0, 28, 0, 18 + text.Length, 0, 1, 18, 3, 0, 0x0409, 4, text.Length, 0});
			bytes.AddRange(text);
			string path = Path.GetTempFileName();
			File.WriteAllBytes(path, bytes.ToArray());
			OpenTypeFont font = Assert.Single(new OpenTypeFontReader(path).Read());
			Assert.Equal("Symbol Test", font.CurrentCultureNameID.FullFontName);
		}
	}

	/// <summary>
	/// Choosing a font in the shown dialog, as the runner opens it.
	/// </summary>
	public class ChoosingTests
	{
		[Fact]
		public void RunnerOpensTheDialogWithItsValuesShowsTheChoiceAndClosesOnOK()
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Form1 runner = new Form1();
			runner.Show();
			Field<TextBox>(runner, "SearchPath").Text = FontTests.DejaVu;
			Field<TextBox>(runner, "FontFileExt").Text = "DejaVuSans.ttf;DejaVuSans-Bold.ttf";
			Field<CheckBox>(runner, "FontNameOnly").Checked = true;
			bool sizeEnabled = true;
			int messages = Answer(() => Field<MenuItem>(runner, "Dialog").PerformClick(), dialog =>
			{
				sizeEnabled = Field<TextBox>(dialog, "FontSize").Enabled;
				Field<ComboBox>(dialog, "FontList").SelectedIndex = 1;
				Field<ComboBox>(dialog, "FontStyleList").SelectedIndex = 2;
				Field<TextBox>(dialog, "FontSize").Text = "12";
				dialog.Menu.MenuItems[0].PerformClick();
			});

			Assert.Equal(1, messages);
			Assert.False(sizeEnabled);
			Assert.Equal("007f", Field<TextBox>(runner, "LCIDText").Text);
			Assert.Equal("DejaVu Sans Bold:DejaVu Sans", Field<TextBox>(runner, "FontName").Text);
			Assert.Equal(FontTests.DejaVu + "/DejaVuSans-Bold.ttf", Field<TextBox>(runner, "FontPath").Text);
			System.Drawing.Font sample = Field<Label>(runner, "FontSample").Font;
			Assert.Equal(12f, sample.Size);
			Assert.True(sample.Italic && !sample.Bold);

			Field<MenuItem>(runner, "MenuExit").PerformClick();
			Assert.True(runner.IsDisposed);
		}

		[Fact]
		public void SizeThatIsNoNumberRefusesSelectAndCancelLeavesTheResults()
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			FontDialog fd = new FontDialog { SearchPath = FontTests.DejaVu, FontFileExt = "DejaVuSans.ttf" };
			System.Drawing.Font font = fd.SelectedFont = new System.Drawing.Font("DejaVu Sans", 10f);
			DialogResult result = DialogResult.None;
			int calls = 0;
			string kept = null;
			// Select with a bad size first, then Cancel with a good one.
			int messages = Answer(() => result = fd.ShowDialog(), dialog =>
			{
				if (calls == 1)
				{
					// The device activates the dialog again once the message box closes.
					typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[]{EventArgs.Empty});
					kept = Field<TextBox>(dialog, "FontSize").Text;
				}
				Field<TextBox>(dialog, "FontSize").Text = calls == 0 ? "ten" : "12";
				dialog.Menu.MenuItems[calls++].PerformClick();
			});

			Assert.Equal(1, messages);
			Assert.Equal(2, calls);
			Assert.Equal("ten", kept);
			Assert.Equal(DialogResult.Cancel, result);
			Assert.Same(font, fd.SelectedFont);
			Assert.Null(fd.FontNameID);
			Assert.Equal("", fd.FontName);
			Assert.Equal("", fd.FontPath);
		}

		/// <summary>
		/// Runs a modal call while a timer answers the forms it opens: a message box is closed and
		/// counted, and a dialog that lists its fonts is handed to answer. After 10 seconds every
		/// form is closed, so that a dialog that never lists its fonts fails the test.
		/// </summary>
		static int Answer(Action modal, Action<FontDialog> answer)
		{
			int messages = 0, ticks = 0;
			using (Timer timer = new Timer())
			{
				timer.Interval = 200;
				timer.Tick += delegate
				{
					Form[] forms = Application.OpenForms.Cast<Form>().ToArray();
					Form message = forms.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
					FontDialog dialog = forms.OfType<FontDialog>().FirstOrDefault(f => f.Visible && Field<ComboBox>(f, "FontList").Items.Count > 0);
					if (++ticks > 50)
					{
						Array.ForEach(forms, f => f.Close());
					}
					else if (message != null)
					{
						messages++;
						message.Close();
					}
					else if (dialog != null)
					{
						// Posted, so that a message box the answer opens runs its loop outside this tick.
						dialog.BeginInvoke(answer, dialog);
					}
				};
				timer.Start();
				modal();
			}
			return messages;
		}

		static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}
	}

	/// <summary>
	/// The dialog's strings: a MUI file for the current culture, else the device's tables.
	/// </summary>
	public class StringTests
	{
		[Fact]
		public void MuiForTheCultureGivesAllStrings()
		{
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Assert.Equal(new[]{"Abbrechen", "Schriftart", "Auswahl", "Schriftgrad", "Standard", "Fett", "Kursiv", "Fett Kursiv",
				"Unterstrichen", "Durchgestrichen", "AaBbYyZz", "Schriftarten nicht lesbar", "Der Schriftgrad muss eine Zahl sein."},
				Strings(new LoadString(PlatformInfo.Platform.Unknown, PlatformInfo.OSEdition.Unknown)));
			Assert.Equal("Schriftart", new FontDialog().Text);
		}

		[Fact]
		public void MuiMissingAStringLeavesEveryDefault()
		{
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			LoadString ls = new LoadString(PlatformInfo.Platform.Unknown, PlatformInfo.OSEdition.Unknown);
			Assert.Equal(new[]{"Cancel", "Font"}, Strings(ls).Take(2));
		}

		[Theory]
		[InlineData("PPC2003SE", "Abbruch")]
		[InlineData("WM2005", "Abbrechen")]
		public void PocketPCTablesReadTheDeviceFiles(string edition, string cancel)
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			LoadString ls = new LoadString(PlatformInfo.Platform.PocketPC, (PlatformInfo.OSEdition)Enum.Parse(typeof(PlatformInfo.OSEdition), edition));
			Assert.Equal(new[]{cancel, "Schriftart", "Auswahl", "Schriftgrad", "Standard", "Fett", "Kursiv", "Fett Kursiv",
				"Unterstrichen", "Strikethrough", "Beispiel", "Schriftarten nicht lesbar", "Der Schriftgrad muss eine Zahl sein."},
				Strings(ls));
		}

		static string[] Strings(LoadString ls)
		{
			return new[]{ls.Cancel, ls.Font, ls.Select, ls.Size, ls.Regular, ls.Bold, ls.Italic, ls.BoldItalic,
				ls.Underline, ls.Strikethrough, ls.FontPreview, ls.FontReadError, ls.FontSizeError};
		}
	}
}
