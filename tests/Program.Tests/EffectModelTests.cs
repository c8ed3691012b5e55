using System.Collections.Generic;
using UndoMethods;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The lighting studio's effect list (124) and studio view model (356) undo and redo through
    /// UndoMethods: each change pushes the operation that puts the old value back, and that
    /// operation pushes its own inverse when it runs. (The effect models and controls themselves
    /// are WPF types, which do not load under Mono.)
    /// </summary>
    [Collection("Undo stacks")]
    public class EffectModelTests
    {
        private string effectType = "Static";

        // As EffectsList.ChangeEffectType does: push the old type, then change.
        private void ChangeEffectType(string newType)
        {
            UndoRedoManager.Instance().Push<string>(old => ChangeEffectType(old), effectType, string.Empty);
            effectType = newType;
        }

        [Fact]
        public void ChangingAnEffectTypeIsUndoneAndRedone()
        {
            UndoRedoManager manager = UndoRedoManager.Instance();
            manager.Clear();

            ChangeEffectType("Wave");
            ChangeEffectType("Fire");
            manager.Undo();
            Assert.Equal("Wave", effectType);
            manager.Undo();
            Assert.Equal("Static", effectType);
            Assert.False(manager.HasUndoOperations);
            manager.Redo();
            manager.Redo();
            Assert.Equal("Fire", effectType);
            Assert.False(manager.HasRedoOperations);
        }

        [Fact]
        public void ANewChangeAfterUndoDropsTheRedoStepAndDisablesForward()
        {
            UndoRedoManager manager = UndoRedoManager.Instance();
            manager.Clear();
            var forwardEnabled = new List<bool>();
            UndoRedoManager.OnStackStatusChanged handler = hasItems => forwardEnabled.Add(hasItems);
            manager.RedoStackStatusChanged += handler;
            try
            {
                ChangeEffectType("Wave");
                manager.Undo();
                Assert.True(manager.HasRedoOperations);
                ChangeEffectType("Ripple");

                Assert.False(manager.HasRedoOperations);
                Assert.Equal(new[] { false, true, false }, forwardEnabled);
                manager.Undo();
                Assert.Equal("Static", effectType);
            }
            finally
            {
                manager.RedoStackStatusChanged -= handler;
            }
        }

        [Fact]
        public void OnlyTheNewestMaxItemsStepsAreKept()
        {
            UndoRedoManager manager = UndoRedoManager.Instance();
            manager.Clear();
            manager.MaxItems = 20;

            for (int i = 1; i <= 25; i++)
                ChangeEffectType("Step" + i);
            while (manager.HasUndoOperations)
                manager.Undo();

            Assert.Equal("Step5", effectType);
        }
    }
}
