namespace Contract.Central
{
    /// <summary>
    /// Ixtelin applications known to the BrisaRia client (e.g. for feedback).
    /// </summary>
    public enum IxtelinAppsEnum
    {
        SYNAPSE = 0,
    }
}
