namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Client
{
    /// <summary>
    /// An empty client model.
    /// </summary>
    public class Model
    {
    }

    /// <summary>
    /// A client model of two values.
    /// </summary>
    public class Model<T1, T2>
    {
        public Model(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; }

        public T2 Second { get; }
    }
}
