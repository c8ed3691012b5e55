namespace Contract.Central
{
    /// <summary>
    /// Pages of the BrisaRia account UI that the app can open.
    /// </summary>
    public enum BrisaRiaPagesEnum
    {
        Profile = 0,
        ChangePassword = 1,
    }
}
