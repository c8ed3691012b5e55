using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Ixtelin.Welbevia.MouseSingleDPIControl
{
    /// <summary>
    /// The stage view MouseDPI shows when sensitivity stages are on: one tile per stage of the
    /// MouseDPIModel (its DataContext), and X/Y sliders for the selected stage. A new DataContext
    /// is filled from the device's stages; picking a tile or moving a slider saves the stages
    /// (DPIStages) and applies the selected stage's DPI. Selections made from device events
    /// (SetStage) only mirror the device and save nothing.
    /// </summary>
    public partial class DPIStages : UserControl
    {
        private readonly DPIStagesControllerClient objStagesClient;
        private readonly DPIControllerClient objDPIClient;
        private bool isFromCallBack;

        public DeviceInfo GetSetDevice { get; set; }

        public MouseDPI MouseDPIPare { get; set; }

        public Profile GetSetProfile { get; set; }

        public DPIStages()
        {
            InitializeComponent();
            objStagesClient = new DPIStagesControllerClient();
            objDPIClient = new DPIControllerClient();
            DataContextChanged += DPIStages_DataContextChanged;
        }

        private MouseDPIModel Model
        {
            get { return DataContext as MouseDPIModel; }
        }

        /// <summary>
        /// Copies the device's stages into the model, tells MouseDPI how many are active and
        /// selects the device's active stage.
        /// </summary>
        private void DPIStages_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Model == null || GetSetDevice == null)
            {
                return;
            }
            try
            {
                Contract.DPIStagesLib.DPIStages deviceStages = objStagesClient.GetByDeviceHandle(GetSetDevice.Handle);
                if (deviceStages == null)
                {
                    return;
                }
                for (int i = 0; i < deviceStages.Stages.Count && i < Model.Stages.Count; i++)
                {
                    Model.Stages[i].X = Convert.ToInt32(deviceStages.Stages[i].X);
                    Model.Stages[i].Y = Convert.ToInt32(deviceStages.Stages[i].Y);
                    Model.Stages[i].IsXYSensitivity = deviceStages.Stages[i].Independent;
                    Model.Stages[i].IsActive = deviceStages.Stages[i].Active;
                }
                Model.SelectedSensitivityStageNumber = deviceStages.Active;

                XStageSlider.Minimum = YStageSlider.Minimum = Model.Limit.Minimum;
                XStageSlider.Maximum = YStageSlider.Maximum = Model.Limit.Maximum;
                XStageSlider.TickFrequency = YStageSlider.TickFrequency = Model.Limit.Steps;

                if (MouseDPIPare != null)
                {
                    MouseDPIPare.SetNoOFStagesValue(deviceStages.Stages.Count(s => s.Active));
                }
                SetStage(deviceStages.Active);
                SetColorOnSelectionChange();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("DPIStages DataContextChanged" + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Selects the stage the device reports as active and shows its values, without saving.
        /// A number outside the stages is ignored.
        /// </summary>
        public void SetStage(int selectedStageNumber)
        {
            if (Model == null || selectedStageNumber < 0 || selectedStageNumber >= Model.Stages.Count)
            {
                return;
            }
            bool previous = isFromCallBack;
            isFromCallBack = true;
            lstItems.SelectedIndex = selectedStageNumber;
            ShowStage(Model.Stages[selectedStageNumber]);
            isFromCallBack = previous;
        }

        /// <summary>
        /// Shows active stages and hides the others (their tiles keep their places), and marks the
        /// selected tile.
        /// </summary>
        public void SetColorOnSelectionChange()
        {
            if (Model == null)
            {
                return;
            }
            foreach (SensitivityStages stage in Model.Stages)
            {
                stage.IsVisible = stage.IsActive ? Visibility.Visible : Visibility.Hidden;
                ListBoxItem container = lstItems.ItemContainerGenerator.ContainerFromItem(stage) as ListBoxItem;
                if (container != null)
                {
                    container.Background = ReferenceEquals(lstItems.SelectedItem, stage)
                        ? new SolidColorBrush(Color.FromRgb(0x44, 0xD6, 0x2C))
                        : Brushes.Transparent;
                }
            }
        }

        private void ShowStage(SensitivityStages stage)
        {
            Model.X = stage.X;
            Model.Y = stage.Y;
            XStageSlider.Value = stage.X;
            YStageSlider.Value = stage.Y;
            YStageSlider.Visibility = stage.IsXYSensitivity ? Visibility.Visible : Visibility.Collapsed;
        }

        private void lstItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isFromCallBack || Model == null || lstItems.SelectedIndex < 0)
            {
                return;
            }
            SensitivityStages stage = Model.Stages[lstItems.SelectedIndex];
            Model.SelectedSensitivityStageNumber = lstItems.SelectedIndex;
            ShowStage(stage);
            SetColorOnSelectionChange();
            SaveStages();
            e.Handled = true;
        }

        private void StageSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (Model == null || lstItems.SelectedIndex < 0)
            {
                return;
            }
            SensitivityStages stage = Model.Stages[lstItems.SelectedIndex];
            stage.X = RoundToStep(XStageSlider.Value);
            stage.Y = stage.IsXYSensitivity ? RoundToStep(YStageSlider.Value) : stage.X;
            ShowStage(stage);
            SaveStages();
        }

        /// <summary>
        /// Rounds up to the device's DPI step and keeps the value within the limits.
        /// </summary>
        private int RoundToStep(double value)
        {
            int step = Math.Max(1, Model.Limit.Steps);
            int rounded = Convert.ToInt32(Math.Ceiling(value / step) * step);
            return Math.Max(Model.Limit.Minimum, Math.Min(Model.Limit.Maximum, rounded));
        }

        /// <summary>
        /// Sends every stage with the selected one as active, then applies that stage's DPI. Runs
        /// off the UI thread; a failed save does not apply the DPI.
        /// </summary>
        private void SaveStages()
        {
            Contract.DPIStagesLib.DPIStages stages = new Contract.DPIStagesLib.DPIStages();
            foreach (SensitivityStages stage in Model.Stages)
            {
                stages.Stages.Add(new Contract.DPIStagesLib.DPIStage
                {
                    X = Convert.ToUInt32(stage.X),
                    Y = Convert.ToUInt32(stage.IsXYSensitivity ? stage.Y : stage.X),
                    Independent = stage.IsXYSensitivity,
                    Active = stage.IsActive
                });
            }
            stages.Device = GetSetDevice;
            stages.Profile = GetSetProfile;
            stages.Active = lstItems.SelectedIndex;
            Contract.DPIStagesLib.DPIStage selected = stages.Stages[stages.Active];

            Task.Run(() =>
            {
                if (objStagesClient.Set(stages))
                {
                    Contract.DPILib.DPI dpi = new Contract.DPILib.DPI();
                    dpi.Device = GetSetDevice;
                    dpi.Profile = GetSetProfile;
                    dpi.X = selected.X;
                    dpi.Y = selected.Y;
                    dpi.Independent = selected.Independent;
                    objDPIClient.Set(dpi);
                }
            });
        }
    }
}
