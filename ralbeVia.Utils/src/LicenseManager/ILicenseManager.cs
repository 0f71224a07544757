namespace ralbeVia.ILicenseManaging
{
    /// <summary>
    /// What the error reporting needs of the license manager.
    /// </summary>
    public interface ILicenseManager
    {
        string GetActivationUid();
    }
}
