using System;
using Contract.Common;
using Ixtelin.Welbevia.Model;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The client's models (Ixtelin.Welbevia.Model) as the button-assignment screens use them; these
    /// run without WPF.
    /// </summary>
    public class ModelTests
    {
        // The button editor (188 MainControl) asks the edited assignment whether it still equals
        // the button's saved one (IBaseModel.Compare) before it offers to save: a profile switch
        // is unchanged only while it targets the same profile.
        [Fact]
        public void ProfileSwitchIsUnchangedOnlyForTheSameProfile()
        {
            var saved = new SwitchProfileModel { SelectedProfile = new Profile { ProfileId = Guid.NewGuid(), Name = "Work" } };
            var same = new SwitchProfileModel { SelectedProfile = new Profile { ProfileId = saved.SelectedProfile.ProfileId, Name = "Work" } };
            var other = new SwitchProfileModel { SelectedProfile = new Profile { ProfileId = Guid.NewGuid(), Name = "Work" } };

            Assert.True(same.Compare(saved));
            Assert.False(other.Compare(saved));
            Assert.False(same.Compare(new DisableModel()));
            Assert.False(same.Compare(null));
        }

        // A switch whose saved copy selects nothing is changed once a target is picked, so the
        // editor offers to save it.
        [Fact]
        public void SwitchPickedOverAnEmptySavedOneIsChanged()
        {
            var pickedProfile = new SwitchProfileModel { SelectedProfile = new Profile { ProfileId = Guid.NewGuid(), Name = "Work" } };
            Assert.False(pickedProfile.Compare(new SwitchProfileModel()));
            Assert.True(new SwitchProfileModel().Compare(new SwitchProfileModel()));

            var pickedLightpac = new SwitchLightingModel { SelectedLightpac = new Contract.LightingEffectsLib.LightingEffects { Guid = Guid.NewGuid() } };
            Assert.False(pickedLightpac.Compare(new SwitchLightingModel()));
            Assert.True(new SwitchLightingModel().Compare(new SwitchLightingModel()));
        }

        // The turbo editor copies the button's turbo settings into a local model: a speed is kept
        // only while turbo is on, except the default speed, which is always taken.
        [Fact]
        public void TurboSpeedChangesOnlyWhileTurboIsOn()
        {
            var turbo = new TurboModeModel();
            turbo.TurboSpeed = 12;
            Assert.Equal(7, turbo.TurboSpeed);

            turbo.IsEnabled = true;
            turbo.TurboSpeed = 12;
            Assert.Equal(12, turbo.TurboSpeed);

            turbo.IsEnabled = false;
            turbo.TurboSpeed = 7;
            Assert.Equal(7, turbo.TurboSpeed);
        }

        // The button lists (188 MainControl, the customize views) grey a key out through a binding
        // on IsDisabled, so disabling a button must tell listeners IsDisabled changed.
        [Fact]
        public void DisablingAButtonTellsIsDisabled()
        {
            var button = new ButtonModel();
            var told = new System.Collections.Generic.List<string>();
            button.PropertyChanged += (s, e) => told.Add(e.PropertyName);

            button.IsDisabled = true;

            Assert.Equal(new[] { "IsDisabled" }, told);
        }
    }
}
