using TfsStandIn;

namespace Pelvorix.AldaVio.Tests.Support
{
    /// <summary>
    /// Ids of the stand-in's seeded nodes, looked up by path.
    /// </summary>
    public static class Seed
    {
        public static int Iteration(string path, string project = "Phoenix") => TfsServer.Instance.FindProject(project).FindNode(path, false).Id;

        public static int Area(string path, string project = "Phoenix") => TfsServer.Instance.FindProject(project).FindNode(path, true).Id;
    }
}
