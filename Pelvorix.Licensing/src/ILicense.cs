namespace Pelvorix.Licensing
{
    /// <summary>
    /// A licence of any product format, as the serializers read and write it.
    /// </summary>
    public interface ILicense
    {
    }
}
