using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGM_Game
{
    /// <summary>
    /// A sprite sheet with named animations, one of which plays and is drawn at Position.
    /// </summary>
    public class AnimatingSprite
    {
        public Dictionary<string, SpriteAnimation> Animations = new Dictionary<string, SpriteAnimation>();

        /// <summary>Top left corner of the drawn frame.</summary>
        public Vector2 Position;

        public Texture2D Texture;

        public string CurrentAnimation;

        /// <summary>Plays the current animation from its first frame.</summary>
        public void StartAnimation()
        {
            Animations[CurrentAnimation].Reset();
        }

        public void Update(GameTime gameTime)
        {
            Animations[CurrentAnimation].Update(gameTime);
        }

        /// <summary>flip mirrors the frame left to right.</summary>
        public void Draw(SpriteBatch spriteBatch, float scale, bool flip)
        {
            spriteBatch.Draw(Texture, Position, Animations[CurrentAnimation].CurrentFrame, Color.White, 0f,
                             Vector2.Zero, scale, flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0f);
        }
    }
}
