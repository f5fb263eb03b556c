// The host: it does the engine's part for the game's scripts.
class Program
{
    static void Main()
    {
        UnityEngine.Engine.Quit();
    }
}
