using System;
using Microsoft.Xna.Framework;

namespace LGM_Game
{
    /// <summary>
    /// One strip of equally wide frames on a sprite sheet, played at FramesPerSecond. Complete is
    /// set when the last frame has been shown and stays set until Reset.
    /// </summary>
    public class SpriteAnimation
    {
        int frameWidth;
        int frameHeight;
        int frames;
        int xOffset;
        int yOffset;
        int currentFrame;
        TimeSpan timeOnFrame;

        public int FramesPerSecond = 10;

        public bool Complete { get; private set; }

        public int CurrentFrameNum { get { return currentFrame; } }

        /// <summary>
        /// The frames lie side by side from (xOffset, yOffset), each sheetWidth / frames wide.
        /// </summary>
        public SpriteAnimation(int sheetWidth, int frameHeight, int frames, int xOffset, int yOffset)
        {
            this.frameWidth = sheetWidth / frames;
            this.frameHeight = frameHeight;
            this.frames = frames;
            this.xOffset = xOffset;
            this.yOffset = yOffset;
        }

        /// <summary>The part of the sheet that shows the current frame.</summary>
        public Rectangle CurrentFrame
        {
            get { return new Rectangle(xOffset + currentFrame * frameWidth, yOffset, frameWidth, frameHeight); }
        }

        /// <summary>Plays on, starting again from the first frame after the last.</summary>
        public void Update(GameTime gameTime)
        {
            Update(gameTime, false);
        }

        /// <summary>With stopAtLastFrame the animation holds its last frame once it is reached.</summary>
        public void Update(GameTime gameTime, bool stopAtLastFrame)
        {
            timeOnFrame += gameTime.ElapsedGameTime;
            TimeSpan frameTime = TimeSpan.FromSeconds(1.0 / FramesPerSecond);

            while (timeOnFrame >= frameTime)
            {
                timeOnFrame -= frameTime;
                if (currentFrame < frames - 1)
                {
                    currentFrame++;
                    if (currentFrame == frames - 1 && stopAtLastFrame)
                        Complete = true;
                }
                else if (!stopAtLastFrame)
                {
                    currentFrame = 0;
                    Complete = true;
                }
            }
        }

        public void Reset()
        {
            currentFrame = 0;
            timeOnFrame = TimeSpan.Zero;
            Complete = false;
        }
    }
}
