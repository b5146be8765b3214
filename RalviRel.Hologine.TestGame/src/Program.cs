/*
 * Entry point: creates the test game, runs it, and disposes it when Run returns.
 */
namespace RalviRel.Hologine
{
    internal class Program
    {
        static void Main()
        {
            using (var game = new TestGame())
            {
                game.Run();
            }
        }
    }
}
