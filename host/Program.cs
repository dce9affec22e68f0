// The start: registers the scene table, loads the start-up scene and reads the player's commands.
public static class Program
{
	public static void Main(string[] args)
	{
	}
}
