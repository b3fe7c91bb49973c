namespace FenlaRo.SDK.Contracts
{
    /// <summary>
    /// Marks a service the SDK registers and hands out.
    /// </summary>
    public interface IService
    {
    }
}
