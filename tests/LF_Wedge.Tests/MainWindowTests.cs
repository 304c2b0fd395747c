using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using PsionRFIDDemo;
using PsionTeklogix.Trigger;
using Xunit;
using Key = PsionTeklogix.Keyboard.Key;

namespace LF_Wedge.Tests
{
    /// <summary>
    /// Drives MainWindow end to end: profiles, settings and the reader file are written under
    /// AppPath before Run, and Dialogs collects the titles of the dialogs shown, across every Run
    /// of a test.
    /// </summary>
    public class MainWindowTests : WedgeTest
    {
        /// <summary>
        /// Built with FromArgb so they compare equal to GetPixel results; Color equality also
        /// weighs whether a color is named.
        /// </summary>
        private static readonly Color Green = Color.FromArgb(0, 192, 0);
        private static readonly Color Red = Color.FromArgb(220, 0, 0);

        private static Color Status(MainWindow window, string name)
        {
            // The status images are read as solid fills, so the top-left pixel stands for the
            // whole image.
            return ((Bitmap)Find<PictureBox>(window, name).Image).GetPixel(0, 0);
        }

        /// <summary>
        /// A text box of the test's own that has the keyboard focus, as another program's would.
        /// </summary>
        private static TextBox FocusedTextBox()
        {
            var form = new Form { Text = "Target", Location = new Point(400, 400), StartPosition = FormStartPosition.Manual };
            var box = new TextBox { Multiline = true, AcceptsReturn = true, Dock = DockStyle.Fill };
            form.Controls.Add(box);
            form.Show();
            // Gives the new form time to appear before focus is moved to it.
            Pump(() => false, 200);
            // The typed keys go to the window holding X focus; --sync waits until the focus has
            // really moved.
            Process.Start(new ProcessStartInfo("xdotool", "windowfocus --sync " + form.Handle) { UseShellExecute = false }).WaitForExit();
            box.Focus();
            return box;
        }

        /// <summary>
        /// Returns whatever text arrived by the deadline, so a mismatch fails in Assert.Equal
        /// instead of hanging.
        /// </summary>
        private static string Scan(TextBox box, string expected, int ms = 5000)
        {
            TriggerControl.Press(Key.Scan);
            Pump(() => box.Text == expected, ms);
            return box.Text;
        }

        #region Start

        [Fact]
        public void StartWithTheReaderShowsItReady()
        {
            Run(() =>
            {
                MainWindow window = Start();
                Assert.Equal(Green, Status(window, "ReaderStatusImage"));
                Assert.True(Find<Button>(window, "bt_Connect").Enabled);
                Assert.False(Find<ListBox>(window, "lstBx_err").Visible);
                Exit(window);
            });
        }

        [Fact]
        public void StartWithoutTheReaderShowsWhy()
        {
            File.Delete(AppPath + "/LFReader.txt");
            Run(() =>
            {
                MainWindow window = Start();
                Assert.Equal(Red, Status(window, "ReaderStatusImage"));
                Assert.False(Find<Button>(window, "bt_Connect").Enabled);
                Assert.Contains("Open reader failed: ERROR_PORT_NOT_FOUND", Find<ListBox>(window, "lstBx_err").Items.Cast<string>());
                Exit(window);
                // No dialog is shown after the first one.
                Assert.Empty(Dialogs.Skip(1));
            });
        }

        #endregion

        #region Scan

        [Fact]
        public void ScanTypesEachActionIntoTheFocusedWindow()
        {
            SaveProfile("Badge", Key.Scan, true, Action(ReadType.ID, DisplayType.Decimal, '\r'), Action(ReadType.CUSTOM, DisplayType.Hexadecimal, '\0'));
            Run(() =>
            {
                MainWindow window = Start();
                Click(window, "bt_Connect");
                TextBox box = FocusedTextBox();
                // The ID action ends with '\r', which the box holds as a newline, while '\0' adds
                // nothing after the hex data.
                string expected = "43135012110" + Environment.NewLine + "DEADBEEF";
                Assert.Equal(expected, Scan(box, expected));
                Exit(window);
                Assert.Equal(new[] { "CONFIRM" }, Dialogs);
            });
        }

        [Fact]
        public void ScanConvertsTheIdByTheDisplayType()
        {
            SaveProfile("Badge", Key.Scan, true,
                        Action(ReadType.ID, DisplayType.SwitchDecimal, ' '), Action(ReadType.ID, DisplayType.Mirror, ' '),
                        Action(ReadType.ID, DisplayType.DecodeEM4x02, ' '), Action(ReadType.ID, DisplayType.Mirror_DecodeEM4x02, ' '));
            Run(() =>
            {
                MainWindow window = Start();
                Click(window, "bt_Connect");
                TextBox box = FocusedTextBox();
                // One field per action, in profile order; each space terminator stays, the last
                // one too.
                const string expected = "60348435210 50D030B070 347090235504 185339150 ";
                Assert.Equal(expected, Scan(box, expected));
                Exit(window);
            });
        }

        [Fact]
        public void DecodingFunctions()
        {
            Run(() =>
            {
                MainWindow window = Start();
                // After the first digit is dropped, an even length, then an odd one padded on the left
                Assert.Equal("275623058953", window.DecodeEM4x02("1234567890"));
                Assert.Equal("347090235504", window.DecodeEM4x02("0A0B0C0D0E"));
                // The flag digit's lowest bit gives A, else R
                Assert.Equal("A512056423334016", window.AnimalTagID_ISO_11785("40103E8C4B001"));
                Assert.Equal("R256056423334016", window.AnimalTagID_ISO_11785("40103E8C4B002"));
                Exit(window);
            });
        }

        [Fact]
        public void FailedReadsAreShownAndTheOtherActionsGoOn()
        {
            SaveProfile("Badge", Key.Scan, true, Action(ReadType.CUSTOM, DisplayType.Hexadecimal, '\0'), Action(ReadType.ID, DisplayType.Hexadecimal, '\0'));
            // A tag with an ID but no custom data is in the field.
            File.WriteAllText(AppPath + "/LFReader.txt", "0A0B\n");
            Run(() =>
            {
                MainWindow window = Start();
                TextBox box = FocusedTextBox();
                // Service stopped: a press does nothing
                Assert.Equal("", Scan(box, "0A0B", 1000));
                Click(window, "bt_Connect");
                // Keys go to whichever control has focus, so the box is focused again after the
                // main window is used.
                box.Focus();
                // A tag without data: the custom read fails, the ID read goes on
                Assert.Equal("0A0B", Scan(box, "0A0B"));
                // No tag in the field: nothing typed
                File.WriteAllText(AppPath + "/LFReader.txt", "");
                // The expected text never arrives, so the box must still hold only the first scan.
                Assert.Equal("0A0B", Scan(box, "0A0B0A0B", 1000));
                Exit(window);
                // Failed reads raise no dialog; only the exit confirmation appears.
                Assert.Equal(new[] { "CONFIRM" }, Dialogs);
            });
        }

        #endregion

        #region Dialogs

        [Fact]
        public void ProfileEditorSavesAndArmsTheProfiles()
        {
            Run(() =>
            {
                MainWindow window = Start();
                Answer(f =>
                {
                    Click(f, "bt_addProfile");
                    Find<TextBox>(f, "txt_profileName").Text = " ";
                    Click(f, "bt_save");
                    // Refused: the editor is still open
                    Find<TextBox>(f, "txt_profileName").Text = "Badge";
                    Click(f, "bt_addAction");
                    Click(f, "bt_addAction");
                    Find<ComboBox>(f, "cmb_readType").SelectedItem = ReadType.CUSTOM;
                    Click(f, "bt_addProfile");
                    Find<TextBox>(f, "txt_profileName").Text = "Door";
                    Find<ComboBox>(f, "cmb_trigger").SelectedItem = Key.F1;
                    Find<CheckBox>(f, "chk_barcode").Checked = false;
                    Click(f, "bt_save");
                }, Button("OK"), Button("No"));
                Click(window, "bt_profile");
                Assert.Equal(new[] { "Profile Editor", "Profile Editor", "Question" }, Dialogs);
                // Each mapping line holds the key's trigger ID, a number and the profile name.
                Assert.Equal(Keyboard(Key.Scan) + " 1792 Badge", Mappings()[0]);
                Assert.Equal(Keyboard(Key.F1) + " 1794 Door", Mappings()[1]);
                Assert.Equal(2, ReadProfile(AppPath + "/Profiles/Badge.xml").Actions.Count);

                // Delete Badge, move Door to F2
                Answer(f =>
                {
                    Find<ListBox>(f, "lstBx_profiles").SelectedIndex = 0;
                    Click(f, "bt_deleteProfile");
                    // After Badge is deleted, Door moves up to index zero.
                    Find<ListBox>(f, "lstBx_profiles").SelectedIndex = 0;
                    Find<ComboBox>(f, "cmb_trigger").SelectedItem = Key.F2;
                    Click(f, "bt_save");
                }, Button("No"));
                Click(window, "bt_profile");
                // Deleting a profile also removes its file.
                Assert.Equal(new[] { "Door.xml" }, Directory.GetFiles(AppPath + "/Profiles").Select(Path.GetFileName));
                Assert.Equal(new[] { Keyboard(Key.F2) + " 1794 Door" }, Mappings());
                Exit(window);
            });
        }

        /// <summary>
        /// Trigger ID as it appears in the mapping table.
        /// </summary>
        private static uint Keyboard(Key key)
        {
            return PsionTeklogix.Keyboard.Keyboard.TranslateToTriggerID(key);
        }

        [Fact]
        public void SettingsAreSavedAndKeptOrCancelled()
        {
            Run(() =>
            {
                MainWindow window = Start();
                Answer(f =>
                {
                    Find<NumericUpDown>(f, "num_resultTime").Value = 500;
                    Find<CheckBox>(f, "chk_goodBeep").Checked = false;
                    Click(f, "bt_ok");
                }, f =>
                {
                    // The second dialog must show the saved 500; Cancel then throws away the 700.
                    Assert.Equal(500, Find<NumericUpDown>(f, "num_resultTime").Value);
                    Find<NumericUpDown>(f, "num_resultTime").Value = 700;
                    Click(f, "bt_cancel");
                });
                Click(window, "bt_settings");
                Click(window, "bt_settings");
                Exit(window);
                // Read back from disk after exit; the bad-scan beep, never touched, keeps true.
                var settings = new KWSettings();
                Assert.True(MainWindow.DeSerializeKWSettings(ref settings));
                Assert.Equal(500, settings.DisplaySetting.ScanResultTime);
                Assert.False(settings.SoundSetting.GoodScanBeep);
                Assert.True(settings.SoundSetting.BadScanBeep);
            });
        }

        [Fact]
        public void AboutShowsTheReaderFirmware()
        {
            Run(() =>
            {
                MainWindow window = Start();
                string firmware = null;
                Answer(f =>
                {
                    firmware = Find<Label>(f, "lbl_firmware").Text;
                    Click(f, "bt_ok");
                });
                Click(window, "bt_about");
                Assert.Contains("LF reader stand-in 1.0", firmware);
                Exit(window);
            });
        }

        #endregion

        #region Service, exit, trigger table and barcode

        [Fact]
        public void ServiceStartsAndStops()
        {
            Run(() =>
            {
                MainWindow window = Start();
                Button connect = Find<Button>(window, "bt_Connect");
                // With no profiles saved, the start is refused with a message and the service
                // stays stopped.
                Answer(Button("OK"));
                connect.PerformClick();
                Assert.Equal(Red, Status(window, "pictureBox1"));
                Exit(window);
            });
            SaveProfile("Badge", Key.Scan, true, Action(ReadType.ID, DisplayType.Hexadecimal, '\0'));
            Run(() =>
            {
                MainWindow window = Start();
                Button connect = Find<Button>(window, "bt_Connect");
                connect.PerformClick();
                Assert.Equal(Green, Status(window, "pictureBox1"));
                // Starting the service hides the window, so it is shown again before the next
                // click.
                Assert.False(window.Visible);
                Assert.Equal("STOP SERVICE", connect.Text);
                window.Show();
                connect.PerformClick();
                Assert.Equal(Red, Status(window, "pictureBox1"));
                Assert.Equal("START SERVICE", connect.Text);
                Exit(window);
            });
            var settings = new KWSettings();
            // With AutoConnect set, the service starts without a click.
            settings.AutoConnect = true;
            WriteSettings(settings);
            Run(() =>
            {
                MainWindow window = Start();
                Assert.Equal("STOP SERVICE", Find<Button>(window, "bt_Connect").Text);
                Exit(window);
                // Titles from all three runs: the untitled refusal, then one exit confirmation per
                // run.
                Assert.Equal(new[] { "", "CONFIRM", "CONFIRM", "CONFIRM" }, Dialogs);
            });
        }

        [Fact]
        public void ExitAsksAndGivesTheTriggersBack()
        {
            SaveProfile("Badge", Key.Scan, true);
            Run(() =>
            {
                MainWindow window = Start();
                Assert.Equal(new[] { Keyboard(Key.Scan) + " 1792 Badge" }, Mappings());
                // The close box only hides the window
                window.Close();
                Assert.False(window.IsDisposed);
                Assert.False(window.Visible);
                window.Show();
                // Answering No keeps the window open.
                Answer(Button("No"));
                Click(window, "bt_exit");
                Assert.False(window.IsDisposed);
                Exit(window);
                Assert.True(window.IsDisposed);
                // Exit removes every mapping the profiles had armed.
                Assert.Empty(Mappings());
            });
        }

        [Fact]
        public void TriggerTableChangesAreTakenAtStart()
        {
            SaveProfile("Badge", Key.Scan, true);
            // Moved to one other key: the profile adopts it
            File.WriteAllText(AppPath + "/TriggerMappings.txt", Keyboard(Key.F1) + " 1792 Badge\n");
            Run(() => Exit(Start()));
            Assert.Equal(Keyboard(Key.F1), ReadProfile(AppPath + "/Profiles/Badge.xml").TriggerID);
            // Two keys: both are removed, and the profile's own is armed again
            File.WriteAllText(AppPath + "/TriggerMappings.txt", Keyboard(Key.F1) + " 1792 Badge\n" + Keyboard(Key.Scan) + " 1792 Badge\n");
            Run(() =>
            {
                // Queued before Start, since the Information dialog opens while starting.
                Answer(Button("OK"));
                MainWindow window = Start();
                // The first run moved the profile to F1, so F1 is the key armed again.
                Assert.Equal(new[] { Keyboard(Key.F1) + " 1792 Badge" }, Mappings());
                Exit(window);
            });
            // The first run confirms exit; the second also shows the Information dialog about the
            // duplicate keys.
            Assert.Equal(new[] { "CONFIRM", "Information", "CONFIRM" }, Dialogs);
        }

        [Fact]
        public void BarcodeScanCodesAreWrittenAndAskForAReboot()
        {
            SaveProfile("Door", Key.F1, false);
            Run(() =>
            {
                // The reboot question opens during Start, so its answer is queued first.
                Answer(Button("No"));
                MainWindow window = Start();
                // One bit per non-barcode trigger key; Door alone leaves only F1's bit set.
                Assert.Equal(1 << (int)Key.F1, Registry.GetValue(@"HKEY_CURRENT_USER\Software\LF_Wedge", "IndepScanCodes", null));
                Exit(window);
                // Saved: the next start does not ask again
                Exit(Start());
            });
            // The reboot question came on the first start only.
            Assert.Equal(new[] { "Question", "CONFIRM", "CONFIRM" }, Dialogs);
        }

        #endregion
    }
}
