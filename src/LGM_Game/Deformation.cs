using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGM_Game
{
    /// <summary>
    /// A cut in the terrain: the stencil texture, whose opaque pixels are removed, placed with its
    /// top left corner at position in map coordinates.
    /// </summary>
    public class Deformation
    {
        public Vector2 position;
        public Texture2D deform;
    }
}
