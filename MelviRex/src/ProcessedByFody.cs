/// <summary>
/// Holds the Fody and Costura version numbers as internal string constants.
/// </summary>
internal class ProcessedByFody
{
    internal const string FodyVersion = "2.0.0";
    internal const string Costura = "1.6.2.0";
}
