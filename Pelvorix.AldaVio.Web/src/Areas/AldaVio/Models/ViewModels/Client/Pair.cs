namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Client
{
    /// <summary>
    /// Two values handed to the client together.
    /// </summary>
    public class Pair<T1, T2>
    {
        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; }

        public T2 Second { get; }
    }
}
