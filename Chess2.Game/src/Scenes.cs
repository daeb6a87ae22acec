/*
 * Scene names as constants; Menu refers to the scene named "Menus".
 */
using WeltaVan;

static class Scenes
{
    public const string Game = "Game";
    public const string Startup = "Startup";
    public const string Loader = "Loader";
    public const string Menu = "Menus";
    public const string Pieces = "Pieces";
}
