/*
 * A WPF user control that lets the user pick a profile from a combo box, rename it in a text box
 * swapped in over the combo, and open a pop-up of profile actions (add, edit, delete confirmation,
 * duplicate, import, export). It subscribes to the shared accounts client's sync events in the
 * constructor and removes them on Unloaded. Both sync handlers marshal onto the UI dispatcher to
 * show or hide a sync indicator that is looked up in the combo box template on Loaded. Paste into
 * the edit box is intercepted so clipboard text is capped and flattened. Import and export open
 * owned windows centred over the main window with an overlay shown, and a finished import raises
 * ReloadProfiles so the host can refresh its list.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Ixtelin.Welbevia.Common;
using Contract.Central;

namespace Ixtelin.Welbevia.ProfileControl
{
	/// <summary>
	/// Interaction logic for ProfileDetails.xaml
	/// </summary>
	public partial class ProfileDetails : UserControl
	{
		/// <summary>
		/// Raised only from ObjImportWindow_Closed, and only when the import window reports that
		/// profiles were imported.
		/// </summary>
		public delegate void ReloadProfilesEvent();
		public event ReloadProfilesEvent ReloadProfiles;

		/// <summary>
		/// Read in the Loaded handler, so it has to be set before the control loads. True hides the
		/// actions button, false hides the add button, and it also decides whether the add click
		/// shows the busy checkbox.
		/// </summary>
		public bool IsForMacro
		{
			get; set;
		}

        /// <summary>
        /// Null until the Loaded handler finds "SyncItem" in the combo template; the sync handlers
        /// check for null because events can arrive before load or when the template lacks that
        /// element.
        /// </summary>
        StackPanel _syncPanel = null;

        public ProfileDetails()
		{
			InitializeComponent();
			this.Loaded += new RoutedEventHandler(ProfileDetails_Loaded);
			cmbProfile.SelectionChanged += CmbProfile_SelectionChanged;
			this.DataContextChanged += ProfileDetails_DataContextChanged;
            // The client is obtained from AccountsClient.Instance(); the two handlers added here
            // are removed again in ProfileDetails_Unloaded.
            _accounts = AccountsClient.Instance();
            _accounts.OnSyncProgress += _accounts_OnSyncProgress;
            _accounts.OnSyncComplete += _accounts_OnSyncComplete;
            this.Unloaded += ProfileDetails_Unloaded;

            IsForMacro = false;
            // Preview handlers on the text box see paste commands before the TextBox's own paste
            // runs; marking the event handled replaces the built-in paste.
            CommandManager.AddPreviewExecutedHandler(txtEditProfile, onPreviewExecuted);
            CommandManager.AddPreviewCanExecuteHandler(txtEditProfile, onPreviewCanExecute);
        }

        void onPreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                e.CanExecute = true;
                e.Handled = true;
            }
        }

        void onPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                string clipboardText = Clipboard.GetText();
                // The 32-character cap is applied to the raw clipboard text, line breaks included,
                // before lines are joined. The finished text box content can still exceed 32
                // characters.
                if (clipboardText.Length > 32)
                {
                    clipboardText = clipboardText.Substring(0, 32);
                }

                // Only "\r\n" splits lines. Each line is trimmed and blank lines are dropped, so
                // "ab \r\n\r\n cd" becomes "abcd".
                var pasteTextByline = clipboardText.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                clipboardText = string.Join("", pasteTextByline.Select(p => p.Trim()).Where(w => !string.IsNullOrWhiteSpace(w)));

                // An empty box also takes this branch, since a zero-length selection equals a
                // zero-length text.
                if (txtEditProfile.SelectionLength == txtEditProfile.Text.Length)
                {
                    txtEditProfile.Text = clipboardText;
                }
                else
                {
                    if (txtEditProfile.SelectionLength > 0)
                    {
                        // Only the selected span is swapped for the paste. With text "aa", the
                        // first "a" selected and "b" pasted, the result is "ba".
                        txtEditProfile.Text = txtEditProfile.Text.Remove(txtEditProfile.SelectionStart, txtEditProfile.SelectionLength).Insert(txtEditProfile.SelectionStart, clipboardText);
                    }
                    else
                    {
                        // With no selection the paste goes in at the caret; the caret is then
                        // moved to the end regardless of where the insert happened.
                        txtEditProfile.Text = txtEditProfile.Text.Insert(txtEditProfile.CaretIndex, clipboardText);
                    }
                }
                txtEditProfile.CaretIndex = txtEditProfile.Text.Length; // set caret to end
                e.Handled = true;
            }
        }

        private void ProfileDetails_Unloaded(object sender, RoutedEventArgs e)
        {
            _accounts.OnSyncProgress -= _accounts_OnSyncProgress;
            _accounts.OnSyncComplete -= _accounts_OnSyncComplete;
        }

        /// <summary>
        /// BeginInvoke queues the update on the UI thread, because the client may raise this from
        /// another thread. The listed statuses hide the panel; any other status leaves it as it
        /// was.
        /// </summary>
        private void _accounts_OnSyncComplete(SyncStatusEnum reason)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (reason)
                {
                    case SyncStatusEnum.Success:
                    case SyncStatusEnum.AlreadySynced:
                    case SyncStatusEnum.NoChanges:
                    case SyncStatusEnum.InProgress:
                    case SyncStatusEnum.ServerBusy:
                    case SyncStatusEnum.InvalidToken:
                        if (_syncPanel != null)
                        {
                            _syncPanel.Visibility = Visibility.Collapsed;
                        }
                        break;
                }
            }));
        }

        /// <summary>
        /// The panel stays visible while CompleteItems differs from TotalItems and is hidden once
        /// they match, including a 0 of 0 report.
        /// </summary>
        void _accounts_OnSyncProgress(SyncProgressEventArgsInfo args)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (args.CompleteItems == args.TotalItems)
                {
                    if(_syncPanel != null)
                        _syncPanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if(_syncPanel != null)
                        _syncPanel.Visibility = Visibility.Visible;
                }
            }));
        }
        private void ProfileDetails_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}
		private void CmbProfile_SelectionChanged(object sender, EventArgs e)
		{
		}

		public void SetProfile(string ProfileName)
		{
			cmbProfile.SelectedValue = ProfileName;
		}

        readonly AccountsClient _accounts;
        /// <summary>
        /// Every load resets to display mode, with the combo shown and the edit box hidden. If the
        /// template has no "SyncItem", _syncPanel stays null and sync events change nothing.
        /// </summary>
        private void ProfileDetails_Loaded(object sender, RoutedEventArgs e)
		{
			cmbProfile.Visibility = Visibility.Visible;
			txtEditProfile.Visibility = Visibility.Collapsed;

			if (IsForMacro)
			{
				btnActions.Visibility = Visibility.Collapsed;
			}
			else
			{
				addProfileBtn.Visibility = Visibility.Collapsed;
			}
			cmbProfile.Focus();
            var template = cmbProfile.Template;
            this._syncPanel = (StackPanel)template.FindName("SyncItem", cmbProfile);
		}

		private void rzAvatarPopItem_AddProfile_Click(object sender, RoutedEventArgs e)
		{
			rzProfileActionsPop.IsOpen = false;
			if (IsForMacro)
			{
                // In macro mode this shows the main window's checkbox named
                // "customizeTabBusyAnimation" as a busy indicator.
                var test = UtilityFunctions.FindElementByName<CheckBox>(Application.Current.MainWindow, "customizeTabBusyAnimation");
                test.Visibility = Visibility.Visible;
            }
		}

		/// <summary>
		/// Merges the string resources for the current culture into this control from a pack URI
		/// built from the culture name. An empty culture skips loading, and any exception is
		/// swallowed, so a missing dictionary leaves the resources unchanged.
		/// </summary>
		private void SetLanguageDictionary()
		{
			try
			{
				string strCurrentCulture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
				if (!string.IsNullOrEmpty(strCurrentCulture))
				{

					string strProfileDetailsKeyDictPath = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + strCurrentCulture + ".xaml";
					ResourceDictionary langRd = new ResourceDictionary();
					langRd.Source = new Uri(strProfileDetailsKeyDictPath, UriKind.Absolute);
					this.Resources.MergedDictionaries.Add(langRd);
				}
			}
			catch (Exception ex) { }

		}

		private void rzAvatarPopItem_DeleteProfile_Click(object sender, RoutedEventArgs e)
		{
            // The confirmation panel takes the place of the delete item. btnActions_Checked and
            // btnDeleteProfile_Click swap them back.
            stcDeleteConfirmation.Visibility = Visibility.Visible;
            rzAvatarPopItem_DeleteProfile.Visibility = Visibility.Collapsed;
        }

		private void rzAvatarPopItem_EditProfile_Click(object sender, RoutedEventArgs e)
		{
			rzProfileActionsPop.IsOpen = false;
			cmbProfile.Visibility = Visibility.Collapsed;
			txtEditProfile.Visibility = Visibility.Visible;
			// Edit starts with the current name fully selected, so typing replaces it and a paste
			// takes the whole-text branch.
			txtEditProfile.Text = cmbProfile.SelectedValue.ToString();
			txtEditProfile.Focus();
			txtEditProfile.SelectAll();
		}

		private void txtEditProfile_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				// The dynamic access binds at runtime, so the DataContext must expose a writable
				// IsEscapeKey property.
				dynamic obj = this.DataContext;
				obj.IsEscapeKey = true;
				cmbProfile.Visibility = Visibility.Visible;
				txtEditProfile.Visibility = Visibility.Collapsed;
				cmbProfile.Focus();
			}
			if (e.Key == Key.Return)
			{
				cmbProfile.Visibility = Visibility.Visible;
				txtEditProfile.Visibility = Visibility.Collapsed;
				cmbProfile.Focus();
				// Only Return is marked handled, so Escape keeps routing to parent handlers.
				e.Handled = true;
			}
		}

		/// <summary>
		/// Moving focus to the combo from the key handler, or clicking elsewhere, also ends edit
		/// mode here.
		/// </summary>
		private void txtEditProfile_LostFocus(object sender, RoutedEventArgs e)
		{
			cmbProfile.Visibility = Visibility.Visible;
			txtEditProfile.Visibility = Visibility.Collapsed;
		}
		private void btnActions_Checked(object sender, RoutedEventArgs e)
		{
            // Opening the actions button resets any delete confirmation left visible from a
            // previous open.
            stcDeleteConfirmation.Visibility = Visibility.Collapsed;
            rzAvatarPopItem_DeleteProfile.Visibility = Visibility.Visible;
        }

		private void btnDeleteProfile_Click(object sender, RoutedEventArgs e)
		{
			// Here the confirm button only resets the delete UI and closes the pop-up.
			stcDeleteConfirmation.Visibility = Visibility.Collapsed;
            rzAvatarPopItem_DeleteProfile.Visibility = Visibility.Visible;
            rzProfileActionsPop.IsOpen = false;

        }

		private void rzAvatarPopItem_Duplicate_Click(object sender, RoutedEventArgs e)
		{
			rzProfileActionsPop.IsOpen = false;
		}

		private void rzAvatarPopItem_ImportProfile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                rzProfileActionsPop.IsOpen = false;
                ImportWindow.MainWindow objImportWindow = new ImportWindow.MainWindow();
                objImportWindow.Device = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
                objImportWindow.Owner = Application.Current.MainWindow;
                // The lambda captures the window so that IsProfilesImported is read at close time,
                // after the user has finished.
                objImportWindow.Closed += (s, args) => { ObjImportWindow_Closed(s, args, objImportWindow.IsProfilesImported); };
                SetPositionOnScreenAndDisplayOverlay(objImportWindow);
                objImportWindow.Show();
            }
            catch (Exception ex)
            {
                // Failures are logged with the device name and the inner exception when one
                // exists, else the exception itself.
                Logging.RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine +
                   "Stack Trace: " + Environment.NewLine + (ex.InnerException ?? ex).ToString());
            }
        }

        private void ObjImportWindow_Closed(object sender, EventArgs e, bool isProfilesImported)
        {
            if (isProfilesImported)
            {
                ReloadProfiles?.Invoke();
            }
        }

        private void rzAvatarPopItem_ExportProfile_Click(object sender, RoutedEventArgs e)
		{
            try
            {
                rzProfileActionsPop.IsOpen = false;

                ExportWindow.MainWindow objExportWindow = new ExportWindow.MainWindow();
                objExportWindow.Device = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
                objExportWindow.ActiveProfile = ApplicationSetting._instance.ActiveProfile;
                objExportWindow.Owner = Application.Current.MainWindow;
                SetPositionOnScreenAndDisplayOverlay(objExportWindow);
                objExportWindow.Show();
            }
            catch (Exception ex)
            {
                Logging.RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine +
                   "Stack Trace: " + Environment.NewLine + (ex.InnerException ?? ex).ToString());
            }
        }

        /// <summary>
        /// The main window's top-left corner is converted from device pixels to device-independent
        /// units, so centring holds under display scaling. A main window 800x600 at (100,50) with a
        /// 400x300 child gives Top 300-150+50=200 and Left 400-200+100=300. The overlay is only
        /// shown here.
        /// </summary>
        private void SetPositionOnScreenAndDisplayOverlay(Window window)
        {
            Point relativePoint = Application.Current.MainWindow.PointToScreen(new Point(0, 0));
            Point absolutePoint = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformFromDevice.Transform(relativePoint);

            window.Top = Application.Current.MainWindow.ActualHeight / 2 - window.Height / 2 + absolutePoint.Y;
            window.Left = Application.Current.MainWindow.ActualWidth / 2 - window.Width / 2 + absolutePoint.X;

            var Overlay = (Border)Application.Current.MainWindow.FindName("profilesOverlayBorder");
            if (Overlay != null)
            {
                Overlay.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Tells callers whether the rename text box currently has focus, that is, whether an edit
        /// is under way.
        /// </summary>
        public bool IsTextBoxFocused()
        {
            return this.txtEditProfile.IsFocused;
        }
    }
}
