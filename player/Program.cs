// Starts the game at scene Intro (at Title once the intro is complete) and passes the typed lines of standard input to it; end of input quits.
public static class Program
{
    public static void Main()
    {
        Player.Start();
        Player.Run(System.Console.In, System.Console.Out);
    }
}
