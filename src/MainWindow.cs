/*
 * Runs a keyboard wedge: after the user starts the service, RFID trigger presses read LF tags and
 * type the result as keystrokes into whichever window has focus. At startup the form loads scan
 * profiles from XML files, probes the reader by opening and closing it, and, if the probe
 * succeeds, registers one trigger consumer per profile with the trigger manager. When a trigger
 * event arrives, OnTriggerEvent looks up the profile by consumer name and runs each of its actions
 * through DoAction. It then reformats the ID, shows it, beeps, and sends it with optional prefix
 * and suffix characters. A tray notification (Windows Mobile) or notify icon (other CE devices)
 * reflects the service state and toggles the window. Closing only hides the form unless
 * TerminateWedgeApp has set _closeThis first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using LF_Wedge.Properties;
using Microsoft.WindowsCE.Forms;
using Psion.RFID;
using Psion.RFID.LF;
using PsionRFIDDemo;
using PsionRFIDDemo.Icon;
using PsionRFIDDemo.KeyHandler;
using PsionTeklogix.Keyboard;
using PsionTeklogix.Power;
using PsionTeklogix.Trigger;
using Key=PsionTeklogix.Keyboard.Key;
using NotificationIcon = PsionRFIDDemo.Icon.NotifyIcon;

namespace LF_Wedge
{
    /// <summary>
    /// Main form and tray owner. It holds the reader, the armed trigger registrations and the
    /// loaded profiles for the whole run of the application.
    /// </summary>
    public sealed class MainWindow : Form
    {
        /// <summary>
        /// Selects which image InitNotifyIcon puts in the CE notify icon; UpdateNotification picks
        /// Reading while the wedge is active.
        /// </summary>
        public enum Icons
        {
            Default,
            Reading
        }

        private readonly Icon _defaultIcon;
        private readonly Icon _readingIcon;
        private readonly SoundPlayer _beepFail;
        private readonly SoundPlayer _beepSuccess;
        /// <summary>
        /// One entry per armed profile, added by ArmTriggers. DisarmTriggers reads these entries to
        /// undo every registration. Callers clear the list before re-arming so a profile is not
        /// recorded twice.
        /// </summary>
        private readonly List<TriggerConsummerCpl> _lstConsummerTriggerCpl;
        /// <summary>
        /// Filled only by LoadProfiles from the Profiles directory. OnTriggerEvent resolves
        /// consumer names against it, and StartWedgeService refuses to start while it is empty.
        /// </summary>
        private readonly List<ScanProfile> _lstScanProfile;
        private readonly Notification _notifyIconWm;
        private NotificationIcon _notifyIconCe;
        /// <summary>
        /// Error messages collected by CheckReaderStatus. A non-empty list keeps triggers unarmed
        /// and the connect button disabled.
        /// </summary>
        private readonly List<string> _readerErrMess;
        /// <summary>
        /// Opened by ActivateReaderDriver and closed by DeactivateReaderDriver. DoAction passes it
        /// to the read functions.
        /// </summary>
        private Reader _reader;
        private RFIDDriver _rfidDriver;
        private FileStream _fileStream;
        /// <summary>
        /// Firmware version text read from the reader during activation, handed to the About
        /// dialog.
        /// </summary>
        private string _firmwrInfo;
        private KWSettings _kwSettings;
        /// <summary>
        /// True while the wedge service runs. OnTriggerEvent ignores all events when false, and the
        /// notification icon and status box follow it.
        /// </summary>
        private bool _wedgeStatus;
        private XmlSerializer _x;
        /// <summary>
        /// One-shot request, set by StartWedgeService and consumed by OnBalloonChanged, to hide the
        /// window when the notification balloon changes.
        /// </summary>
        private bool _needToBeHidden;
        /// <summary>
        /// One-shot request, set by StopWedgeService and consumed by OnBalloonChanged, to show the
        /// window again.
        /// </summary>
        private bool _needToBeShown;
        /// <summary>
        /// Lookup table indexed by a single hex digit (0 to 15), used by DecodeEM4x02 to transform
        /// each nibble.
        /// </summary>
        private byte[] BitReverseTable = { 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15 };
        /// <summary>
        /// Set only by TerminateWedgeApp. Until it is true, MainWindowClosing turns every close
        /// request into a hide.
        /// </summary>
        private bool _closeThis;
        private string m_exePath;

        /// <summary>
        /// Everything DisarmTriggers needs to undo one profile's registration: the TriggerControl
        /// instance, the consumer name it registered and the mapped trigger ID.
        /// </summary>
        private struct TriggerConsummerCpl
        {
            public string ConsummerName;
            public TriggerControl Tc;
            public uint TriggerID;
        }

        /// <summary>
        /// Builds the form and sets up sounds, icons and notifications before Init runs. The icon
        /// fields must be assigned before UpdateNotification is called, because it reads them. A
        /// failure anywhere in the outer block is shown and disables the options panel, leaving the
        /// form without working buttons.
        /// </summary>
        public MainWindow(KWSettings settings, bool settingsFound)
        {
            m_exePath = @"";
            InitializeComponent();
            // Devices that are not Windows Mobile get the notify icon instead, and the main menu
            // is released.
            if (!Device.IsWM)
                mainMenu1.Dispose();
            try
            {
                // Stretches the form to the full working-area height of the screen.
                Height = Screen.PrimaryScreen.WorkingArea.Height;
                _readerErrMess = new List<string>();
                _lstConsummerTriggerCpl = new List<TriggerConsummerCpl>();
                _kwSettings = settings;
                // Sound files are resolved relative to the application path taken from the
                // settings.
                _beepSuccess = new SoundPlayer(_kwSettings.AppPath + "/Sounds/BeepScanGood.wav");
                _beepFail = new SoundPlayer(_kwSettings.AppPath + "/Sounds/BeepScanError.wav");
                _wedgeStatus = false;
                _lstScanProfile = new List<ScanProfile>();
                _defaultIcon = Resources.RFID;
                _readingIcon = Resources.RFID_Reading;

                // A notification failure is reported but does not stop Init, so the wedge can
                // still work without a tray presence.
                try
                {
                    if (Device.IsWM)
                    {
                        // Initializes the notification
                        _notifyIconWm = new Notification();
                        _notifyIconWm.BalloonChanged += OnBalloonChanged;
                        _notifyIconWm.ResponseSubmitted += OnResponseSubmitted;
                        MinimizeBox = false;
                        _notifyIconWm.Caption = "LF Wedge";
                        _notifyIconWm.Critical = false;
                        _notifyIconWm.InitialDuration = 1;
                        // Sets the initial text and icon for the inactive state before the
                        // notification is made visible.
                        UpdateNotification();
                        _notifyIconWm.Visible = true;
                    }
                    else
                        InitNotifyIcon("LF Wedge");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                Init();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                panelOptions.Enabled = false;
            }
        }

        /// <summary>
        /// Startup sequence. Profiles must be loaded before the reader check so that arming has
        /// data. The status indicator is set from whatever errors the check collected. Triggers are
        /// armed and auto-connect attempted only when the reader probe produced no errors;
        /// otherwise the errors are listed on screen. The barcode check runs in either case.
        /// </summary>
        private void Init()
        {
            LoadProfiles();
            CheckReaderStatus();
            ActivateErrStatusIndicators();
            if (_readerErrMess.Count == 0)
            {
                // We don't have any reader error : all is ok
                bt_Connect.Enabled = true;
                // Clears previous registrations so each profile gets exactly one entry when armed
                // below.
                _lstConsummerTriggerCpl.Clear();
                foreach (var sp in _lstScanProfile)
                {
                    ArmTriggers(sp);
                }
                // Auto-connect reuses the button handler directly, so it goes through the same
                // start path and UI updates as a manual press.
                if (_kwSettings.AutoConnect)
                    BtConnectClick(new object(), new EventArgs());
            }
            else
            {
                // We have been detected some reader errors: inform on UI
                bt_Connect.Enabled = false;
                LoadDetectedErrors();
            }

            CheckBarcodeOptions();
        }

        /// <summary>
        /// Shows the feedback form. The "Scanning ..." text is a sentinel: it gets default colours
        /// and only a 50 ms pause. Any other text is a result, shown green on black and held for
        /// ScanResultTime. The sleep blocks the calling thread, which delays the keystrokes that
        /// follow.
        /// </summary>
        public void Display(string result, DisplayForm dspform)
        {
            dspform.Show();
            if (result != "Scanning ...")
            {
                dspform.Display(result, true, Color.LightGreen, Color.Black);
                Thread.Sleep(_kwSettings.DisplaySetting.ScanResultTime);
            }
            else
            {
                dspform.Display(result);
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Shows the no-tag message on light blue and blocks for the configured result time.
        /// </summary>
        public void DisplayNoTag(DisplayForm dspform)
        {
            dspform.Show();
            dspform.Display("No tag in the field", true, Color.LightBlue, Color.Teal);
            Thread.Sleep(_kwSettings.DisplaySetting.ScanResultTime);
        }

        /// <summary>
        /// Shows the message from a NotImplementedException in tomato colour for a fixed 1000 ms.
        /// </summary>
        public void DisplayNotImplemented(DisplayForm dspform, string message)
        {
            dspform.Show();
            dspform.Display(message, true, Color.WhiteSmoke, Color.Tomato);
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Used when trigger arming fails. Closing alone would only hide the form unless _closeThis
        /// is set, so Application.Exit is called as well.
        /// </summary>
        private void CloseApplication()
        {
            Close();
            Application.Exit();
        }

        /// <summary>
        /// Dispatches one profile action by read type. ID and CUSTOM go to the reader functions,
        /// and any other type returns an empty string, which OnTriggerEvent treats as a failed
        /// read.
        /// </summary>
        public string DoAction(ScanProfile.Action ac)
        {

            switch (ac.ReadType)
            {
                case ReadType.ID:
                    return RFID_Read_Functions.ReadTagID(_reader, ac);
                case ReadType.CUSTOM:
                    return RFID_Read_Functions.CustomAction(_reader, ac);
            }
            return "";
        }

        /// <summary>
        /// Returns the first profile whose name matches exactly, or null if none does, for example
        /// after the profile was deleted.
        /// </summary>
        public ScanProfile GetProfile(string profileName)
        {
            return _lstScanProfile.FirstOrDefault(sp => sp.ProfileName == profileName);
        }

        /// <summary>
        /// Collects the positions of every recorded couple matching both consumer name and trigger
        /// ID; the list is empty when nothing matches.
        /// </summary>
        private IEnumerable<int> GetCplIndex(string consummer, uint id)
        {
            var idx = new List<int>();
            for (int i = 0; i < _lstConsummerTriggerCpl.Count; i++)
                if (_lstConsummerTriggerCpl[i].ConsummerName == consummer &&
                    _lstConsummerTriggerCpl[i].TriggerID == id)
                    idx.Add(i);
            return idx;
        }

        /// <summary>
        /// Triggers are disarmed before the editor opens so profile changes are not applied over
        /// live registrations. Afterwards profiles are reloaded from disk rather than taken from
        /// the edited list, then re-armed and the barcode configuration is rechecked.
        /// </summary>
        private void BtProfileClick(object sender, EventArgs e)
        {
            DisarmTriggers();
            ProfileEditorForm pform = new ProfileEditorForm(_lstScanProfile);
            pform.ShowDialog();
            pform.Dispose();
            LoadProfiles();
            _lstConsummerTriggerCpl.Clear();
            foreach (ScanProfile sp in _lstScanProfile)
            {
                ArmTriggers(sp);
            }
            CheckBarcodeOptions();
        }

        /// <summary>
        /// When the barcode scan codes stored in the registry disagree with what the profiles
        /// require, the codes computed from the profiles are deactivated and the user is offered an
        /// immediate warm boot to complete the change.
        /// </summary>
        private void CheckBarcodeOptions()
        {
            if (!BarcodeTriggersSupport.CompareRegistryScanCodesAndScanProfiles(_lstScanProfile))
            {
                int scanCodes = BarcodeTriggersSupport.GetIndepScanCodesFromScanProfiles(_lstScanProfile);
                BarcodeTriggersSupport.DeactivateBarcodeTriggers(scanCodes);
                DialogResult result = MessageBox.Show("Barcode support has been modified on RFID Scan Profile. A reboot is necessary to finalize the operation.\r\nDo you want to proceed now?",
                        "Question",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Yes)
                    PowerManagement.WarmBoot();
            }
        }

        /// <summary>
        /// Whatever the dialog returns replaces the current settings and is written to
        /// KWSettings.xml straight away, whether or not the user changed anything.
        /// </summary>
        private void BtSettingsClick(object sender, EventArgs e)
        {
            GeneralSettings genSett = new GeneralSettings(_kwSettings);
            genSett.ShowDialog();
            _kwSettings = genSett.ReturnSett();
            SerializeKWSettings();
            genSett.Dispose();
        }

        private void BtAboutClick(object sender, EventArgs e)
        {
            AboutForm aboutForm = new AboutForm(_firmwrInfo);
            aboutForm.ShowDialog();
            aboutForm.Dispose();
        }

        /// <summary>
        /// Wrapper that creates the notify icon with the default image and reports any failure in a
        /// message box instead of throwing.
        /// </summary>
        private void InitNotifyIcon(string text)
        {
            try
            {
                InitNotifyIcon(text, Icons.Default);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Creates the CE notify icon only when none exists. A second call while an icon is alive
        /// does nothing, so changing the image requires DestroyNotifyIcon first. The default icon
        /// must exist even when Reading is requested, because the check at the top runs first.
        /// </summary>
        private void InitNotifyIcon(string text, Icons IconToDisplay)
        {
            if (_notifyIconCe == null)
            {
                if (_defaultIcon == null)
                    throw new Exception("Default Icon is not defined");
                _notifyIconCe = new NotificationIcon();
                switch (IconToDisplay)
                {
                    case Icons.Default:
                        if (_defaultIcon == null)
                            throw new Exception("Default Icon is not defined");
                        _notifyIconCe.IconHandle = _defaultIcon.Handle;
                        break;
                    case Icons.Reading:
                        if (_readingIcon == null)
                            throw new Exception("Reading Icon is not defined");
                        _notifyIconCe.IconHandle = _readingIcon.Handle;
                        break;
                }
                if (text != null)
                    _notifyIconCe.Text = text;
                _notifyIconCe.Visible = true;
                // Clicking the tray icon toggles the main window.
                _notifyIconCe.Click += NI_Click;
            }
        }

        /// <summary>
        /// Disposes the CE icon and clears the field so the next InitNotifyIcon call creates a
        /// fresh one.
        /// </summary>
        private void DestroyNotifyIcon()
        {
            if (_notifyIconCe != null)
            {
                _notifyIconCe.Dispose();
                _notifyIconCe = null;
            }
        }

        /// <summary>
        /// Destroy-then-create is the only way to change the CE icon image, because InitNotifyIcon
        /// skips creation while an icon exists. Failures are reported, not thrown.
        /// </summary>
        private void RecreateNotifyIcon(string text, Icons IconToDisplay)
        {
            try
            {
                DestroyNotifyIcon();
                InitNotifyIcon(text, IconToDisplay);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Tray icon click: shows the window if hidden and hides it if shown.
        /// </summary>
        private void NI_Click(object sender, EventArgs e)
        {
            if (Visible)
                Hide();
            else
                Show();
        }

        /// <summary>
        /// Balloon changes drive window visibility on Windows Mobile. A pending hide from
        /// StartWedgeService wins over the automatic show. Each pending flag is cleared after use
        /// so it acts only once.
        /// </summary>
        private void OnBalloonChanged(object obj, BalloonChangedEventArgs balevent)
        {
            // If the bubble was shown, shows the window.
            if (balevent.Visible && !Visible && _needToBeHidden == false)
                Show();
            if (_needToBeHidden)
            {
                Hide();
                _needToBeHidden = false;
            }
            if (_needToBeShown)
            {
                Show();
                _needToBeShown = false;
            }
        }

        /// <summary>
        /// A response submitted from the notification toggles the window, like the CE tray icon
        /// click.
        /// </summary>
        private void OnResponseSubmitted(object obj, ResponseSubmittedEventArgs resevent)
        {
            if (Visible)
                Hide();
            else
                Show();
        }

        /// <summary>
        /// Reflects _wedgeStatus in the tray. On Windows Mobile the existing notification's text
        /// and icon are updated in place; on other devices the icon is recreated, because the image
        /// cannot be swapped on a live CE icon.
        /// </summary>
        private void UpdateNotification()
        {
            if (Device.IsWM)
            {
                if (_wedgeStatus)
                {
                    _notifyIconWm.Text = "Wedge Active";
                    _notifyIconWm.Icon = _readingIcon;
                }
                else
                {
                    _notifyIconWm.Text = "Wedge Deactivated";
                    _notifyIconWm.Icon = _defaultIcon;
                }
            }
            else
            {
                if (_wedgeStatus)
                    RecreateNotifyIcon("LF Wedge", Icons.Reading);
                else
                    RecreateNotifyIcon("LF Wedge", Icons.Default);
            }
        }

        /// <summary>
        /// Toggles the wedge service. The button is disabled during the operation so a second tap
        /// cannot start a parallel toggle, and it is re-enabled at the end whatever the outcome.
        /// Button text and notification change only when the start or stop succeeded, and the
        /// status box is refreshed in every case.
        /// </summary>
        private void BtConnectClick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            bt_Connect.Enabled = false;
            if (!_wedgeStatus)
            {
                var status = StartWedgeService();
                if (status)
                {
                    // Update the notification
                    UpdateNotification();
                    // Hide the window
                    Hide();
                    bt_Connect.Text = "STOP SERVICE";
                }
            }
            else
            {
                var status = StopWedgeService();
                if (status)
                {
                    bt_Connect.Text = "START SERVICE";
                    UpdateNotification();
                }
            }
            UpdtWdgServiceIndicators();
            Cursor.Current = Cursors.Default;
            bt_Connect.Enabled = true;
        }

        /// <summary>
        /// Trigger manager callback. It runs only while the wedge is active and only for events
        /// whose EventFlags equals 1. The consumers mapped to the event's source are resolved to
        /// profiles. Each action is read, transformed per its display type, shown, signalled with a
        /// beep, and then typed out with optional prefix and suffix. A single DisplayForm is shared
        /// by all actions of the event and disposed at the end.
        /// </summary>
        public void OnTriggerEvent(object source, TriggerEvent evt)
        {
            //if the wedge is not in service, discard the event
            if (_wedgeStatus)
                if (evt.EventFlags == 1)
                {
                    var ss = new DisplayForm();
                    if (_kwSettings.DisplaySetting.ScanIndicator)
                        Display("Scanning ...", ss);
                    // Filled by the trigger manager with the consumer names mapped to the event's
                    // source ID; each name is a profile name registered by ArmTriggers.
                    var consumers = new ArrayList();
                    try
                    {
                        ((TriggerControl)source).GetAssociatedConsumers(evt.SourceId, consumers);
                    }
                    catch (Exception) // IMPORTANT: to avoid to stop the triggermanager!
                    {
                        // Any failure resolving consumers ends processing for this event without
                        // letting the exception escape into the trigger manager's callback.
                        ss.Dispose();
                        return;
                    }
                    foreach (string consummer in consumers)
                    {
                        // Empty consumer names are skipped.
                        if (consummer != "")
                        {
                            // An unexpected exception here is shown and abandons the remaining
                            // actions of this profile only; other consumers of the same event
                            // still run.
                            try
                            {
                                ScanProfile sp = GetProfile(consummer);
                                if (sp != null) // Process only if the profile has not been deleted
                                {
                                    foreach (ScanProfile.Action ac in sp.Actions)
                                    {
                                        // NoTagInTheFieldException and NotImplementedException
                                        // only end the current action; later actions of the same
                                        // profile still run.
                                        try
                                        {
                                            string id = DoAction(ac);
                                            char prefixChar = ac.fieldSizeAndChars.PrefixChar;
                                            char suffixChar = ac.fieldSizeAndChars.SuffixChar;
                                            // An empty ID counts as a failed read and only
                                            // triggers the fail beep when enabled.
                                            if (id != "")
                                            {
                                                bool prefixPrintable = CommonFunctions.isPrintableChar(prefixChar);
                                                bool suffixPrintable = CommonFunctions.isPrintableChar(suffixChar);

                                                #region Values Transformations Procedure
                                                // Transforms the hex ID returned by the reader.
                                                // Decimal parses the whole string as hex, so "1A"
                                                // becomes "26". SwitchDecimal reverses byte order
                                                // before that conversion. Mirror reverses the bits
                                                // inside each byte. The EM4x02 cases decode, with an
                                                // optional mirror first. Any other display type
                                                // leaves the hex string unchanged.
                                                switch (ac.Display)
                                                {
                                                    case DisplayType.Decimal:
                                                        id = Convert.ToInt64(id, 16).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                                        break;
                                                    case DisplayType.SwitchDecimal:
                                                        // Worked example: "12345" is odd, so it is padded to
                                                        // "123450". The loop then takes the pairs from the
                                                        // end, "50", "34", "12", giving "503412", which is
                                                        // 0x503412 = 5256210.
                                                        if (id.Length % 2 != 0)
                                                            id = id.PadRight(id.Length + 1, '0');
                                                        string InvertedID = string.Empty;
                                                        for (int i = id.Length - 2; i >= 0; i -= 2)
                                                        {
                                                            InvertedID += id[i].ToString(System.Globalization.CultureInfo.InvariantCulture) +
                                                                          id[i + 1].ToString(System.Globalization.CultureInfo.InvariantCulture);
                                                        }
                                                        id = Convert.ToInt64(InvertedID, 16).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                                        break;
                                                    case DisplayType.Mirror:
                                                        id = mirror(id);
                                                        break;
                                                    case DisplayType.DecodeEM4x02:
                                                        id = DecodeEM4x02(id);
                                                        break;
                                                    case DisplayType.Mirror_DecodeEM4x02:
                                                        id = mirror(id);
                                                        id = DecodeEM4x02(id);
                                                        break;
                                                }
                                                #endregion
                                                //Special Display Exception for hexa values
                                                string DisplayID = id;
                                                if (ac.Display == DisplayType.Hexadecimal)
                                                    CommonFunctions.addWhiteSpaceInHexaString(ref DisplayID);

                                                // Printable prefix and suffix characters appear on
                                                // screen around the ID; non-printable ones are only
                                                // sent as keystrokes below.
                                                if (prefixPrintable)
                                                    DisplayID = prefixChar + DisplayID;
                                                if (suffixPrintable)
                                                    DisplayID = DisplayID + suffixChar;
                                                if (_kwSettings.DisplaySetting.ScanResult)
                                                    Display(DisplayID, ss);
                                                if (_kwSettings.SoundSetting.GoodScanBeep)
                                                    _beepSuccess.Play();
                                                ss.Hide();
                                                // Wait the time entered by the user before sending keyboard 
                                                // events to the focused window, to avoid that the display 
                                                // window takes the focus instead of the wedged window
                                                Thread.Sleep(_kwSettings.DisplaySetting.DelayBeforeSending);
                                                // A printable prefix is typed as text; otherwise the
                                                // character's low byte is sent as a raw key code
                                                // without conversion. The suffix below follows the
                                                // same rule.
                                                if (prefixPrintable)
                                                    KeySender.SendKeys(prefixChar.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                                else
                                                    KeySender.SendKeyNoConverstion((byte)prefixChar);
                                                KeySender.SendKeys(id);
                                                if (suffixPrintable)
                                                    KeySender.SendKeys(suffixChar.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                                else
                                                    KeySender.SendKeyNoConverstion((byte)suffixChar);
                                            }
                                            else if (_kwSettings.SoundSetting.BadScanBeep)
                                                _beepFail.Play();
                                        }
                                        catch (NoTagInTheFieldException)
                                        {
                                            if(_kwSettings.DisplaySetting.ScanResult)
                                                DisplayNoTag(ss);
                                            if (_kwSettings.SoundSetting.BadScanBeep)
                                                _beepFail.Play();
                                        }
                                        catch (NotImplementedException nie)
                                        {
                                            if (_kwSettings.DisplaySetting.ScanResult)
                                                DisplayNotImplemented(ss, nie.Message);
                                            if (_kwSettings.SoundSetting.BadScanBeep)
                                                _beepFail.Play();
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }
                    }
                    ss.Dispose();
                }
        }

        #region Decoding Functions

        /// <summary>
        /// Reverses the bit order within every byte of a hex string. An odd-length input gets a
        /// trailing '0' first, so "ABC" becomes "ABC0". Each pair is expanded to 8 binary digits,
        /// most significant first, and digit j is weighted 2^j. For example, "01" gives binary
        /// "00000001", whose last digit gets weight 128, so the output is "80". Output uses
        /// upper-case two-digit pairs.
        /// </summary>
        string mirror(string szHexIn)
        {
            byte mirrorByte = 0;
            string szTmp = string.Empty;
            string szOut = string.Empty;
            szHexIn = szHexIn.PadRight(szHexIn.Length + (szHexIn.Length % 2), '0');
            for (int i = 0; i < szHexIn.Length; i += 2)
            {
                mirrorByte = 0;
                szTmp = Convert.ToString(Convert.ToInt32(szHexIn.Substring(i, 2), 16), 2).PadLeft(8, '0');
                for (int j = 0; j < szTmp.Length; j++)
                {
                    mirrorByte += (byte)(Math.Pow(2, j) * Convert.ToByte(szTmp.Substring(j, 1)));
                }
                szOut += string.Format("{0:X2}", mirrorByte);
            }
            return szOut;

        }

        /// <summary>
        /// Drops the first hex digit, left-pads to an even length, then rebuilds each byte. The
        /// table entry of the pair's second digit becomes the high nibble and the table entry of
        /// the first digit becomes the low nibble. The resulting hex is parsed as a 64-bit value
        /// and returned as a decimal string, so the input must hold at least one digit after the
        /// first and at most 16 digits once the first is dropped.
        /// </summary>
        public string DecodeEM4x02(string TagID)
        {
            TagID = TagID.Substring(1, TagID.Length - 1);
            if (TagID.Length % 2 != 0)
                TagID = TagID.PadLeft(TagID.Length + 1, '0');
            string MirrID = string.Empty;
            for (int i = 0; i < TagID.Length; i += 2)
            {
                // Convert.ToString with base 16 yields lower-case, unpadded hex, so PadLeft keeps
                // every byte at two characters; the HexNumber parse below accepts lower case.
                MirrID += Convert.ToString((BitReverseTable[Convert.ToByte(TagID[i + 1].ToString(), 16)] << 4) |
                                                                  BitReverseTable[Convert.ToByte(TagID[i].ToString(), 16)], 16).PadLeft(2, '0');
            }
            return Convert.ToString(long.Parse(MirrID, System.Globalization.NumberStyles.HexNumber));
        }

        /// <summary>
        /// Returns the characters of s in reverse order; used to flip bit strings in the animal-tag
        /// conversion.
        /// </summary>
        private string Reverse(string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray, 0, charArray.Length);
            return new string(charArray);
        }

        /// <summary>
        /// Convert a hexadecimal Animal tag ID followed by a decoding byte : 40103E8C4BXYZ
        /// to a decimal ID as defined in ISO 11785
        /// </summary>
        /// <param name="TagID"></param>
        /// <returns></returns>
        public string AnimalTagID_ISO_11785(string TagID)
        {
            // After dropping the first character, the input needs at least 12 hex digits: the last
            // digit supplies the flag bit and the first 12 digits supply the 48 data bits.
            TagID = TagID.Substring(1, TagID.Length - 1);
            string byt = "";
            string A = TagID[TagID.Length - 1].ToString();
            byte tmpA = Convert.ToByte(A, 16);
            // An odd last digit yields the prefix "A" and an even one yields "R".
            if ((tmpA & 0x01) == 0x01)
            {
                byt = "A";
            }
            else
            {
                byt = "R";
            }
            TagID = TagID.Substring(0, 12);
            string Id;
            string ID38hi, BorH10lo;
            // convert the hex tag ID into a bin tag ID
            string SBinTagID = Convert.ToString(long.Parse(TagID, System.Globalization.NumberStyles.HexNumber), 2).PadLeft(48, '0');

            ID38hi = SBinTagID.Substring(0, 38); // field containing ID
            BorH10lo = SBinTagID.Substring(38, 10); // field containing design code

            // Both bit fields are reversed before conversion, so the first bit of each field
            // becomes its least significant bit.
            ID38hi = Reverse(ID38hi);
            BorH10lo = Reverse(BorH10lo);

            long ID38hil = Convert.ToInt64(ID38hi, 2);
            Id = ID38hil.ToString().PadLeft(12, '0');

            string BorH = Convert.ToInt64(BorH10lo, 2).ToString().PadLeft(3, '0');
            // Result layout is the one-letter prefix, then the 10-bit code as three decimal
            // digits, then the 38-bit ID as twelve decimal digits.
            Id = byt + BorH.ToUpper() + Id.ToUpper();
            return Id;
        }
        #endregion

        #region Mainwindow Management

        /// <summary>
        /// Closes only after the user confirms; TerminateWedgeApp sets _closeThis so the Closing
        /// handler lets this close through.
        /// </summary>
        private void BtExitClick(object sender, EventArgs e)
        {
            if (TerminateWedgeApp())
                Close();
        }

        /// <summary>
        /// Any close request that did not come through TerminateWedgeApp is cancelled and the
        /// window is only hidden, keeping the wedge running in the background.
        /// </summary>
        private void MainWindowClosing(object sender, CancelEventArgs e)
        {
            if (!_closeThis)
            {
                e.Cancel = true;
                Hide();
            }
        }

        /// <summary>
        /// Asks for confirmation, with No as the default button. On Yes it sets _closeThis first
        /// and then releases the reader, triggers and tray presence. Errors during cleanup are
        /// shown but still return true, so the application exits anyway.
        /// </summary>
        private bool TerminateWedgeApp()
        {
            DialogResult result = MessageBox.Show("Are you sure you want to exit program?", "CONFIRM",
                                                  MessageBoxButtons.YesNo,
                                                  MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (result == DialogResult.No)
                return false;
            _closeThis = true;
            try
            {
                if (_reader != null)
                    _reader.CloseReader();
                if (_lstConsummerTriggerCpl != null && _lstConsummerTriggerCpl.Count != 0)
                    DisarmTriggers();
                _wedgeStatus = false;
                UpdtWdgServiceIndicators();
                if (Device.IsWM)
                {
                    if (_notifyIconWm != null)
                    {
                        _notifyIconWm.Visible = false;
                        _notifyIconWm.Dispose();
                    }
                }
                else
                    DestroyNotifyIcon();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Once the form has really closed, the whole application message loop ends.
        /// </summary>
        private void MainWindowClosed(object sender, EventArgs e)
        {
            Application.Exit();
        }
        #endregion

        #region Driver & Reader Management
        /// <summary>
        /// Probe at startup: opening the reader proves the driver and hardware respond. The finally
        /// block always closes the reader and disables the driver, so nothing stays open until the
        /// user starts the service. A failure message is recorded for the UI.
        /// </summary>
        private void CheckReaderStatus()
        {
            try
            {
                ActivateReaderDriver();
                bt_Connect.Enabled = true;
            }
            catch (Exception ex)
            {
                bt_Connect.Enabled = false;
                _readerErrMess.Add(ex.Message);
            }
            finally
            {
                DeactivateReaderDriver();
            }
        }

        /// <summary>
        /// Closes the reader, then disables the driver only if it is installed and enabled. Errors
        /// are reported in a message box and not rethrown to the caller.
        /// </summary>
        private void DeactivateReaderDriver()
        {
            try
            {
                if (_reader != null)
                    _reader.CloseReader();
                if (_rfidDriver.IsInstalled && _rfidDriver.IsEnabled)
                    _rfidDriver.Disable();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Log(string data)
        {
        }

        /// <summary>
        /// Appends one line with local date, time and text to LFWedge_DEBUG.txt under m_exePath;
        /// any I/O failure is swallowed.
        /// </summary>
        private void LogToFile(string data)
        {
            try
            {
                using (var w = File.AppendText(m_exePath + "\\LFWedge_DEBUG.txt"))
                {
                    w.WriteLine("[{0}--{1}]: {2}", new object[] {
                                               DateTime.Now.ToLocalTime().ToShortDateString(),
                                               DateTime.Now.ToLocalTime().ToLongTimeString(),
                                               data
                                           });
                    w.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enables the driver when needed and opens the reader on the driver's COM port. It also
        /// reads the firmware version into _firmwrInfo. Each failure throws with the error code in
        /// the message, and both callers catch it.
        /// </summary>
        private void ActivateReaderDriver()
        {

            Log("ActivateReaderDriver:   1");
            _rfidDriver = new RFIDDriver();

            Log("ActivateReaderDriver:   2");
            if (!_rfidDriver.IsInstalled)
                throw new Exception("Please install the RFID driver CAB file before to execute the demo");

            Log("ActivateReaderDriver:   3");
            if (!_rfidDriver.IsEnabled)
                _rfidDriver.Enable();

            // Fixed 250 ms pause before opening the reader; it is taken even when the driver was
            // already enabled.
            Thread.Sleep(250);

            Log("ActivateReaderDriver:   4");
                _reader = new Reader();
                EERROR eErr = _reader.OpenReader(_rfidDriver.ComPort);
                if (eErr != EERROR.ERROR_NOERROR)
                    throw new Exception("Open reader failed: " + eErr);
                else
                {
                    Log("ActivateReaderDriver:   5");
                    byte[] version = null;
                    eErr = _reader.GetReaderVersion(ref version);
                    if (eErr != EERROR.ERROR_NOERROR)
                        throw new Exception("Dialog with reader failed: " + eErr);
                    // The version bytes are decoded as UTF-8 text for display in the About dialog.
                    _firmwrInfo = Encoding.UTF8.GetString(version, 0, version.Length);
                    Log("ActivateReaderDriver:   6");
                }

        }
        /// <summary>
        /// Opens the reader first, then refuses to run without profiles, closing the reader again
        /// in that case. On success the service is marked active and a hide is queued for the
        /// balloon handler. Any exception is shown and leaves the reader closed, with false
        /// returned.
        /// </summary>
        private bool StartWedgeService()
        {
            try
            {
                ActivateReaderDriver();
                if (_lstScanProfile.Count == 0)
                {
                    MessageBox.Show("Create firstly a scan profile ");
                    DeactivateReaderDriver();
                    return false;
                }
                _wedgeStatus = true;
                _needToBeHidden = true;
                UpdtWdgServiceIndicators();              
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Err. Opening Reader : " + ex.Message);
                DeactivateReaderDriver();
                return false;
            }
        }
        /// <summary>
        /// Closes the reader, marks the service inactive and queues a show of the window for the
        /// balloon handler.
        /// </summary>
        private bool StopWedgeService()
        {
            try
            {
                DeactivateReaderDriver();
                _needToBeShown = true;
                _wedgeStatus = false;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Err. Stopping Wedge Service : " + ex.Message);
                return false;
            }
        }

        #endregion

        #region User interface Managements

        /// <summary>
        /// Lists the collected reader errors under a header, skipping messages already present, and
        /// ends with a blank line. It also disables the connect button and hides the wedge-status
        /// label and box, since the service cannot run.
        /// </summary>
        private void LoadDetectedErrors()
        {
            if (_readerErrMess.Count != 0)
            {
                lstBx_err.Visible = true;
                lstBx_err.Items.Add("->Reader Error(s):");
                foreach (string s in _readerErrMess)
                {
                    if (!lstBx_err.Items.Contains(s))
                        lstBx_err.Items.Add(s);
                }
                lstBx_err.Items.Add("");
                bt_Connect.Enabled = false;
                pictureBox1.Visible = false;
                label2.Visible = false;
            }
        }

        /// <summary>
        /// Green box when the startup probe collected no errors, red box otherwise.
        /// </summary>
        private void ActivateErrStatusIndicators()
        {
            if (_readerErrMess.Count == 0)
            {
                ReaderStatusImage.Image = Resources.Box_Green;
                ReaderStatusImage.BackColor = Color.LightGreen;
            }
            else
            {
                ReaderStatusImage.Image = Resources.Box_Red;
                ReaderStatusImage.BackColor = Color.LightCoral;
            }
        }

        /// <summary>
        /// Green or red box for the service state. Refresh repaints at once, so the change is
        /// visible while the caller is still busy.
        /// </summary>
        private void UpdtWdgServiceIndicators()
        {
            if (_wedgeStatus)
                pictureBox1.Image = Resources.Box_Green;
            else
                pictureBox1.Image = Resources.Box_Red;
            Refresh();
        }

        #endregion

        #region App Settings Management

        /// <summary>
        /// Overwrites KWSettings.xml in the application path with the current settings. The stream
        /// is closed on both the success and the failure path, and errors are shown rather than
        /// thrown.
        /// </summary>
        private void SerializeKWSettings()
        {
            try
            {
                var settXmlSerializer = new XmlSerializer(typeof(KWSettings));
                var fileSett = new FileStream(_kwSettings.AppPath + "/KWSettings.xml", FileMode.Create);
                try
                {
                    settXmlSerializer.Serialize(fileSett, _kwSettings);
                    fileSett.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Serialization Exception" + ex.Message);
                    fileSett.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error while creating stream" + ex.Message);
            }
        }

        /// <summary>
        /// Static so settings can be loaded before the form exists. The incoming settings must
        /// already carry AppPath, which locates the file. If the file exists it replaces settings
        /// and true is returned. A missing file or any read or parse error returns false and leaves
        /// the passed settings untouched.
        /// </summary>
        public static bool DeSerializeKWSettings(ref KWSettings settings)
        {
            try
            {
                // Create a new file stream for reading the XML file
                var settXmlSerializer = new XmlSerializer(typeof(KWSettings));
                try
                {
                    var rgSettDir = new DirectoryInfo(settings.AppPath);
                    var filesSett = rgSettDir.GetFiles(@"KWSettings.xml");
                    if (filesSett.Length != 0)
                    {
                        foreach (var fileInfo in filesSett)
                        {
                            using (var fileSett = new FileStream(fileInfo.FullName, FileMode.Open))
                                settings = (KWSettings)settXmlSerializer.Deserialize(fileSett);
                        }
                        return true;
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the profile list from every .xml file in the Profiles folder. A missing folder
        /// is created and leaves the list empty. Any other error stops the loop: profiles read
        /// before the failing file stay loaded and the rest are skipped without a message.
        /// </summary>
        private void LoadProfiles()
        {
            _lstScanProfile.Clear();
            try
            {
                string profileDir = _kwSettings.AppPath + @"/Profiles";
                var profileSerializer = new XmlSerializer(typeof(ScanProfile));

                try
                {
                    var rgProfDir = new DirectoryInfo(profileDir);
                    // Get all .xml files inside the directory
                    var filesProf = rgProfDir.GetFiles(@"*.xml");

                    foreach (var fileInfo in filesProf)
                    {
                        using (var fileprofile = new FileStream(fileInfo.FullName, FileMode.Open))
                            _lstScanProfile.Add((ScanProfile)profileSerializer.Deserialize(fileprofile));
                    }
                }
                // If the directory was not found create a new directory
                catch (Exception dx)
                {
                    if (dx.GetType() == typeof(DirectoryNotFoundException))
                    {
                        try
                        {
                            Directory.CreateDirectory(profileDir);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Writes the current settings to KWSettings.xml through the _fileStream field; the finally
        /// block closes that stream.
        /// </summary>
        private void SaveAppSettToFile()
        {
            // Serialize the RFIDTerminal application for saving the current user settings
            try
            {
                _fileStream = new FileStream(_kwSettings.AppPath + @"/KWSettings.xml", FileMode.Create);
                try
                {
                    var settXmlSerializer = new XmlSerializer(typeof(KWSettings));
                    settXmlSerializer.Serialize(_fileStream, _kwSettings);
                }
                catch (SerializationException se)
                {
                    MessageBox.Show("Serialization Exception" + se.Message);
                }
            }
            catch (Exception sex)
            {
                MessageBox.Show("Error while creating stream" + sex.Message);
            }
            finally
            {
                _fileStream.Close();
            }
        }

        #endregion

        #region Triggers Managements

        /// <summary>
        /// Creates one TriggerControl per profile and performs the registration steps in order. It
        /// registers the profile name as consumer if not yet registered, reconciles existing
        /// mappings, maps the profile's trigger ID, subscribes to events, and records the couple
        /// for DisarmTriggers. A failure in any step is shown and the application is closed.
        /// </summary>
        private void ArmTriggers(ScanProfile sp)
        {
            var tc = new TriggerControl();
            var cons = new ArrayList();
            tc.GetRegisteredConsumers(cons);
            bool bFound = cons.Cast<string>().Any(s => s.Equals(sp.ProfileName));
            if (!bFound)
            {
                try
                {
                    tc.RegisterConsumer(sp.ProfileName);
                }
                catch (Exception e)
                {
                    MessageBox.Show("failed with" + e.Message, "tc.RegisterConsumer()");
                    CloseApplication();
                }
            }
            // Runs before AddMapping so stray or moved mappings from earlier runs are adopted or
            // removed first.
            CheckProfileWithTriggerManager(tc, sp);
            try
            {
                // The mapping flag value is 1792 when the profile supports barcode and 1794 (bit 2
                // added) when it does not.
                tc.AddMapping(sp.TriggerID, sp.ProfileName, (uint)(1792 | (sp.SupportBarcode ? 0 : 2)));
            }
            catch (Exception e)
            {
                MessageBox.Show("AddMapping(Enter ) failed with:" + e.Message, "*** ERROR **");
                CloseApplication();
            }
            try
            {
                tc.RegisterForEvents(sp.ProfileName);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "RegisterForEvents failed");
                CloseApplication();
            }
            try
            {
                tc.triggerEvent += OnTriggerEvent;
            }
            catch (Exception e)
            {
                MessageBox.Show("failed with" + e.Message, "new TriggerEventHandler()");
                tc.Dispose();
                CloseApplication();
            }

            _lstConsummerTriggerCpl.Add(new TriggerConsummerCpl { Tc = tc, ConsummerName = sp.ProfileName, TriggerID = sp.TriggerID });
        }

        /// <summary>
        /// Reconciles the trigger manager with a profile already registered as a consumer. Every
        /// trigger ID derived from the Key enum is scanned for mappings to this profile name. With
        /// none mapped, nothing changes.
        /// </summary>
        private void CheckProfileWithTriggerManager(TriggerControl tc, ScanProfile sp)
        {
            var cons = new ArrayList();
            tc.GetRegisteredConsumers(cons);
            bool bFound = cons.Cast<string>().Any(s => s.Equals(sp.ProfileName));
            var assocByProfiles = new List<uint>();
            if (bFound)
            {
                var consumers = new ArrayList();
                var keys = GetTriggerIDValues();
                foreach (var key in keys)
                {
                    consumers.Clear();
                    tc.GetAssociatedConsumers(key, consumers);
                    if (consumers.Count > 0)
                    {
                        foreach (string con in consumers)
                        {
                            if (sp.ProfileName.Equals(con))
                            {
                                assocByProfiles.Add(key);
                            }
                        }
                    }
                }

                {
                    // Exactly one mapping that differs from the profile is adopted: for example, a
                    // profile saying 5 while the manager maps it to 7 becomes 7, and all profiles
                    // are saved. Two or more mappings are all removed after a warning, and
                    // AddMapping in ArmTriggers then restores the profile's own trigger ID.
                    if (assocByProfiles.Count > 0)
                    {
                        if (assocByProfiles.Count == 1)
                        {
                            if (!AreEquals(assocByProfiles, sp.TriggerID))
                            {
                                // UPDATE PROFILE         
                                sp.TriggerID = assocByProfiles[0];
                                ProfileEditorForm.SerializeScanProfiles(_lstScanProfile);
                            }
                        }
                        else
                            if (assocByProfiles.Count >= 2)
                            {
                                MessageBox.Show(String.Format("A new trigger has been added on '{0}' event.\r\n\r\nOnly one trigger is supported by RFID event.\r\nWe will remove the added triggers", sp.ProfileName), "Information",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation,
                                    MessageBoxDefaultButton.Button1);

                                foreach (var a in assocByProfiles)
                                    tc.RemoveMapping(a, sp.ProfileName);

                            }

                    }
                }
            }
        }

        /// <summary>
        /// True only when the list is non-null, holds exactly one value, and that value equals B.
        /// </summary>
        private bool AreEquals(List<uint> ArrayA, uint B)
        {
            if (ArrayA == null)
                return false;
            if (ArrayA.Count != 1)
                return false;
            if (ArrayA[0] != B)
                return false;
            return true;
        }
        /// <summary>
        /// Lists the trigger ID of each public member of the keyboard Key enum, in reflection field
        /// order, by translating every key through the keyboard API; the array has one slot per
        /// enum member.
        /// </summary>
        static uint[] GetTriggerIDValues()
        {
            Type enumType = typeof(Key);
            if (enumType.BaseType == typeof(Enum))
            {
                FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
                uint[] values = new uint[fields.Length];
                for (int i = 0; i < fields.Length; i++)
                {
                    Key key = (Key)fields[i].GetValue(null);
                    values[i] = Keyboard.TranslateToTriggerID(key);
                }
                return values;
            }
            else
            {
                throw new ArgumentException("enumType parameter is not a System.Enum");
            }
        }


        /// <summary>
        /// Undoes everything ArmTriggers did for each recorded couple and disposes each
        /// TriggerControl. A failing RemoveMapping is ignored, but any other failure ends the loop
        /// and is shown. The list itself is not cleared here; callers clear it before re-arming.
        /// </summary>
        private void DisarmTriggers()
        {
            try
            {
                foreach (TriggerConsummerCpl tcpl in _lstConsummerTriggerCpl)
                {
                    TriggerControl tc = tcpl.Tc;
                    string consummerName = tcpl.ConsummerName;
                    uint triggerID = tcpl.TriggerID;
                    // Unsubscribing first stops further callbacks into OnTriggerEvent while the
                    // registration is being torn down.
                    tc.triggerEvent -= OnTriggerEvent;
                    tc.DeregisterConsumer(consummerName);
                    tc.DeregisterFromEvents(consummerName);
                    try
                    {
                        tc.RemoveMapping(triggerID, consummerName);
                    }
                    catch (Exception) { }
                    tc.Dispose();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Disarm Triggers failed: " + e.Message);
            }
        }
        
        #endregion

        #region Windows Form Designer generated code

        private IContainer components;
        private MainMenu mainMenu1;
        private Panel panel2;
        private ListBox lstBx_err;
        private PictureBox pictureBox1;
        private Label label2;
        private Button bt_Connect;
        private PictureBox ReaderStatusImage;
        private Label label1;
        private Button bt_profile;
        private Button bt_settings;
        private Button bt_about;
        internal PictureBox pictureBox2;
        private Panel panelOptions;
        private Button bt_exit;

        /// <summary>
        /// Disposes the components container when disposing, then lets the base Form release the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed 240-wide layout: the status panel with reader and wedge indicators and
        /// the start button, and the options panel with the profile, settings, about and exit
        /// buttons plus the hidden error list. It also wires the button and form close handlers.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MainWindow));
            mainMenu1 = new MainMenu();
            panel2 = new Panel();
            pictureBox2 = new PictureBox();
            pictureBox1 = new PictureBox();
            label2 = new Label();
            bt_Connect = new Button();
            ReaderStatusImage = new PictureBox();
            label1 = new Label();
            lstBx_err = new ListBox();
            bt_profile = new Button();
            bt_settings = new Button();
            bt_about = new Button();
            panelOptions = new Panel();
            bt_exit = new Button();
            panel2.SuspendLayout();
            panelOptions.SuspendLayout();
            SuspendLayout();
            // 
            // panel2
            // 
            panel2.BackColor = Color.SteelBlue;
            panel2.Controls.Add(pictureBox2);
            panel2.Controls.Add(pictureBox1);
            panel2.Controls.Add(label2);
            panel2.Controls.Add(bt_Connect);
            panel2.Controls.Add(ReaderStatusImage);
            panel2.Controls.Add(label1);
            panel2.Location = new Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new Size(240, 158);
            // 
            // pictureBox2
            // 
            pictureBox2.Image = (Image)resources.GetObject("pictureBox2.Image");
            pictureBox2.Location = new Point(3, 3);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(234, 27);
            pictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = Color.FromArgb(128, 255, 128);
            pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new Point(190, 66);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(24, 24);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // label2
            // 
            label2.BackColor = Color.SteelBlue;
            label2.Font = new Font("Tahoma", 11F, FontStyle.Bold);
            label2.Location = new Point(23, 66);
            label2.Name = "label2";
            label2.Size = new Size(198, 24);
            label2.Text = "Wedge Status:";
            // 
            // bt_Connect
            // 
            bt_Connect.BackColor = Color.WhiteSmoke;
            bt_Connect.Font = new Font("Tahoma", 14F, FontStyle.Bold);
            bt_Connect.Location = new Point(23, 101);
            bt_Connect.Name = "bt_Connect";
            bt_Connect.Size = new Size(191, 46);
            bt_Connect.TabIndex = 4;
            bt_Connect.Text = "START SERVICE";
            bt_Connect.Click += BtConnectClick;
            // 
            // ReaderStatusImage
            // 
            ReaderStatusImage.BackColor = Color.FromArgb(128, 255, 128);
            ReaderStatusImage.Image = (Image)resources.GetObject("ReaderStatusImage.Image");
            ReaderStatusImage.Location = new Point(190, 40);
            ReaderStatusImage.Name = "ReaderStatusImage";
            ReaderStatusImage.Size = new Size(24, 24);
            ReaderStatusImage.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // label1
            // 
            label1.BackColor = Color.SteelBlue;
            label1.Font = new Font("Tahoma", 11F, FontStyle.Bold);
            label1.Location = new Point(23, 40);
            label1.Name = "label1";
            label1.Size = new Size(199, 26);
            label1.Text = "Reader Status:";
            // 
            // lstBx_err
            // 
            lstBx_err.BackColor = Color.WhiteSmoke;
            lstBx_err.Font = new Font("Tahoma", 7F, FontStyle.Bold);
            lstBx_err.ForeColor = Color.Red;
            lstBx_err.Location = new Point(12, 6);
            lstBx_err.Name = "lstBx_err";
            lstBx_err.Size = new Size(167, 79);
            lstBx_err.TabIndex = 0;
            lstBx_err.Visible = false;
            // 
            // bt_profile
            // 
            bt_profile.BackColor = Color.WhiteSmoke;
            bt_profile.Font = new Font("Tahoma", 9F, FontStyle.Regular);
            bt_profile.Location = new Point(12, 10);
            bt_profile.Name = "bt_profile";
            bt_profile.Size = new Size(167, 27);
            bt_profile.TabIndex = 5;
            bt_profile.Text = "Profile Editor";
            bt_profile.Click += BtProfileClick;
            // 
            // bt_settings
            // 
            bt_settings.BackColor = Color.WhiteSmoke;
            bt_settings.Font = new Font("Tahoma", 9F, FontStyle.Regular);
            bt_settings.Location = new Point(12, 43);
            bt_settings.Name = "bt_settings";
            bt_settings.Size = new Size(167, 27);
            bt_settings.TabIndex = 6;
            bt_settings.Text = "Settings";
            bt_settings.Click += BtSettingsClick;
            // 
            // bt_about
            // 
            bt_about.BackColor = Color.WhiteSmoke;
            bt_about.Font = new Font("Tahoma", 9F, FontStyle.Regular);
            bt_about.Location = new Point(12, 76);
            bt_about.Name = "bt_about";
            bt_about.Size = new Size(81, 27);
            bt_about.TabIndex = 7;
            bt_about.Text = "About";
            bt_about.Click += BtAboutClick;
            // 
            // panelOptions
            // 
            panelOptions.BackColor = Color.LightBlue;
            panelOptions.Controls.Add(bt_exit);
            panelOptions.Controls.Add(bt_about);
            panelOptions.Controls.Add(lstBx_err);
            panelOptions.Controls.Add(bt_settings);
            panelOptions.Controls.Add(bt_profile);
            panelOptions.Location = new Point(23, 158);
            panelOptions.Name = "panelOptions";
            panelOptions.Size = new Size(191, 112);
            // 
            // bt_exit
            // 
            bt_exit.BackColor = Color.WhiteSmoke;
            bt_exit.Font = new Font("Tahoma", 9F, FontStyle.Regular);
            bt_exit.Location = new Point(98, 76);
            bt_exit.Name = "bt_exit";
            bt_exit.Size = new Size(81, 27);
            bt_exit.TabIndex = 8;
            bt_exit.Text = "Exit";
            bt_exit.Click += BtExitClick;
            // 
            // MainWindow
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.WhiteSmoke;
            ClientSize = new Size(240, 270);
            Controls.Add(panelOptions);
            Controls.Add(panel2);
            Menu = mainMenu1;
            Name = "MainWindow";
            Text = "LF Keyboard Wedge";
            Closed += MainWindowClosed;
            Closing += MainWindowClosing;
            panel2.ResumeLayout(false);
            panelOptions.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
