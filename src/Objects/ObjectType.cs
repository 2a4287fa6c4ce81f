/*
 * Enumerates the kinds of world objects, tools and resources the game distinguishes.
 */
namespace Objects
{
    public enum ObjectType
    {
        Rock,
        Tree,
        Bush,
        Enemy,
        Bonfire,
        Water,
        Axe,
        PickAxe,
        Coal,
        Wood,
        Stone,
        Food
    }
}
