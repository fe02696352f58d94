namespace CaveBottom
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (CaveBottom game = new CaveBottom())
            {
                game.Run();
            }
        }
    }
#endif
}
