namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// How the select-game window (SelectGameWindow.MainWindow) is opened. The window knows three
    /// behaviours; its callers name them after what they want done, so each behaviour has two names:
    /// <list type="bullet">
    /// <item>Default / NewGame: the game list is loaded when the DataContext (a ProfileAndLinkedGames
    /// or ChromaEffectAndLinkedGames) is set, and the chosen games are linked to that profile or
    /// light pack (ValtaRio's "select games").</item>
    /// <item>Profile / AddGame: the window opens on the installed programs, its button reads "Add",
    /// and the chosen program is only added to the user's game list (ValtaRio's "add game"; the
    /// caller refreshes its list when the window closes).</item>
    /// <item>ChromaEffect / ChangeGame: the window opens on the installed programs and hands the chosen
    /// program back as the DataContext's AlternateGame without linking it (the edit-game window's
    /// "change").</item>
    /// </list>
    /// </summary>
    public enum GamePopUpMode
    {
        Default = 0,
        NewGame = Default,
        Profile = 1,
        AddGame = Profile,
        ChromaEffect = 2,
        ChangeGame = ChromaEffect
    }
}
