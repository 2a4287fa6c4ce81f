/*
 * Holds two shared read-only strings, Game and Menu, for other code to reference.
 */
namespace Core
{
    public static class Constants
    {
        public static readonly string Game = "Game";
        public static readonly string Menu = "Menu";
    }
}
