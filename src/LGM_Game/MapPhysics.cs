/*
 * Keeps a per-pixel collision grid for a map texture and answers terrain queries against it. The
 * constructor fills pixelGrid, indexed [x, y], with 1 where the texture's alpha is nonzero and 0
 * elsewhere. addData writes 2 into rectangles, and updateMapStructure clears 1s under a
 * deformation texture. The getHeight overloads and getCeiling then scan this shared grid, so they
 * see every earlier write.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGM_Game
{
    public class MapPhysics
    {
        private Vector2 mapSize;
        public BoundingBox[] largeCells;
        public BoundingBox[] LargeCellGrid { get { return largeCells; } }
        private Vector2 largeCellSize;
        private Vector2 smallCellSize;
        public int[,] pixelGrid;
        public MapPhysics(Texture2D mapTex)
        {
            largeCellSize = new Vector2(20f, 20f);
            smallCellSize = new Vector2(1f, 1f);
            mapSize = new Vector2(mapTex.Width, mapTex.Height);
            generatePixelGrid(mapTex);
        }
        public void updateMapStructure(Texture2D deform, Vector2 position, ref uint[] pixelLevelData, ref Texture2D mapTex)
        {
            int x = 0, y = 0;
            int deformWidth = deform.Width, deformHeight = deform.Height;
            Color[,] deformData = TextureTo2DArray(deform);

          
            // Start columns and rows are truncated, but the loop bounds keep the fractional
            // position: at X 10.5 with width 4, i runs 10 through 14, five columns, and the x <
            // deformWidth test skips the fifth.
            int px1 = (int)position.X, py1 = (int)position.Y;
            for (int i = px1; i < (position.X + deformWidth); i++)
            {
                y = 0;
                for (int j = py1; j < (position.Y + deformHeight); j++)
                {
                    // Only cells equal to 1 are cleared, so rectangles marked 2 by addData survive
                    // a deformation; cells off the map and transparent deform pixels are left
                    // alone.
                    if (i >= 0 && i < mapSize.X && j>= 0 && j < mapSize.Y && pixelGrid[i, j] == 1 && x < deformWidth && y < deformHeight && deformData[x, y].A != 0)
                        pixelGrid[i, j] = 0;
                    y++;
                }
                x++;
            }
        }
        /// <summary>
        /// Turns an index inside a 20-wide large cell into a flat map index: index 45 gives column
        /// 5, row 2, and with the cell at (40, 60) on an 800-wide map that is 62 * 800 + 45 =
        /// 49645.
        /// </summary>
        private int calcXYposition(Vector3 largeCellPosition, int smallCellIndex)
        {
            float ox = largeCellPosition.X, oy = largeCellPosition.Y;
            float x = smallCellIndex % largeCellSize.X, y = (int)(smallCellIndex / largeCellSize.X);
            x = x + ox;
            y = y + oy;

            return (int)(y * mapSize.X) + (int)x;
        }
       
        public Color[,] TextureTo2DArray(Texture2D texture)
        {
            // GetData fills the array in row-major order, so pixel (x, y) sits at x + y * Width;
            // with width 4, (1, 2) is element 9.
            var colors1D = new Color[texture.Width * texture.Height];
            texture.GetData(colors1D);

            var colors2D = new Color[texture.Width, texture.Height];
            
            for (int x = 0; x < texture.Width; x++)
                for (int y = 0; y < texture.Height; y++)
                    colors2D[x, y] = colors1D[x  + y*texture.Width];
            
            return colors2D;
        }
        public void generatePixelGrid(Texture2D mapTex)
        {
            Color[,] mapColors = TextureTo2DArray(mapTex);
            


            pixelGrid = new int[(int)mapSize.X, (int)mapSize.Y];
            
            for (int y = 0; y < mapSize.Y; y++)
            {
                for (int x = 0; x < mapSize.X; x++)
                {
                    if (mapColors[x, y].A != 0)
                        pixelGrid[x, y] = 1;
                    else
                        pixelGrid[x, y] = 0;
                }                
            }
        }
        /// <summary>
        /// Returns {row, column} of the first hit, scanning down from yLoc and checking each row
        /// left to right over xLoc through xLoc + width inclusive, or {-1, -1} when the start is
        /// off the map or nothing is hit.
        /// </summary>
        public int[] getHeight(int xLoc, int yLoc, int width)
        {
            bool fin = false;
            int[] retval = new int[2];
            retval[0] = -1;
            retval[1] = -1;

            if ((xLoc < 0 || xLoc > mapSize.X || yLoc < 0 || yLoc > mapSize.Y))
            {
                return retval;
            }
            for (int y = yLoc; y < mapSize.Y; y++)
            {
                for (int x = xLoc; x <= xLoc + width; x++)
                {
                    if ( x >= 0 && x < mapSize.X && y >= 0 && y <= mapSize.Y && pixelGrid[x, y] == 1)
                    {
                        retval[0] = y;
                        retval[1] = x;
                        fin = true;
                        break;
                    }
                    // Cells marked 2 count only at least 35 rows below the start, since y never
                    // drops below yLoc: from yLoc 100, a 2 at row 120 is passed over and one at
                    // row 135 is returned.
                    if (x < mapSize.X && pixelGrid[x,y ]==2 && Math.Abs(yLoc-y) >= 35)
                    {
                        retval[0] = y;
                        retval[1] = x;
                        fin = true;
                        break;
                    }
                }
                if (fin)
                    break;
            }
            return retval;
        }

        public int getCeiling(int xLoc, int yLoc, int width)
        {
            int retVal = -1;

            if ((xLoc < 0 || xLoc > mapSize.X || yLoc < 0 || yLoc > mapSize.Y))
                return -1;
            try
            {
                // Scans upward and stops before row 0, returning the first row with any nonzero
                // cell in the span, so both 1 and 2 count; any exception during the scan yields
                // -1.
                for (int y = yLoc; y > 0; y--)
                {
                    for (int x = xLoc; x <= xLoc + width; x++)
                    {
                        if ( x >= 0 && x < mapSize.X && y >= 0 && y <= mapSize.Y && pixelGrid[x, y] > 0)
                        {
                            return y;
                        }
                    }
                }
            }
            catch
            {
                retVal = -1;
            }
            return retVal;
        }

        /// <summary>
        /// Looks for any nonzero cell in the box from row yLoc up to row yLoc - height + 1. Returns
        /// false when the start lies off the map or nothing is found.
        /// </summary>
        public bool getHeight(int xLoc, int yLoc, int width, int height)
        {
            bool fin = false;
            int[] retval = new int[2];
            retval[0] = -1;
            retval[1] = -1;

            if ((xLoc < 0 || xLoc > mapSize.X || yLoc < 0 || yLoc > mapSize.Y))
            {
                return false;
            }
            for (int y = yLoc; y > (yLoc - height); y--)
            {
                for (int x = xLoc; x <= xLoc + width; x++)
                {
                    if (x >= 0 && x < mapSize.X && y >= 0 && y < mapSize.Y && pixelGrid[x, y] > 0)
                    {
                        retval[0] = y;
                        retval[1] = x;
                        fin = true;
                        break;
                    }
                }
                if (fin)
                    break;
            }

            // The scan runs upward, so a hit lies yLoc - row above the start; a miss is false.
            if (!fin || (yLoc - retval[0]) > 35)
                return false;

            return true;
        }
        public void addData(int xLoc, int yLoc, int width, int height)
        {
            // Marks rows yLoc - height through yLoc - 1 and columns xLoc through xLoc + width - 1
            // with 2, clipped to the map; addData(10, 100, 5, 3) fills rows 97 to 99, columns 10
            // to 14.
            for (int y = yLoc - height; y < yLoc; y++)
            {
                for (int x = xLoc; x < xLoc + width; x++)
                {
                    if (x >= 0 && x < mapSize.X && y >= 0 && y < mapSize.Y)
                    {
                        pixelGrid[x, y] = 2;
                    }
                }
            }
           
        }
    }
}
