using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
namespace LGM_Game
{
    public class Map
    {
        public Texture2D mapTex;
        uint[] mapData;
        Vector2 mapSize;
        MapPhysics mapPhysics;

        private Teleporter[] _teleporters;
        uint[] pixelLevelData;

        public List<Deformation> deformations;

        BoundingBox safeZone;
        BoundingBox doorZone;//Used to tell the exit when the door can start counting to see if the player stays at the door

        public MapPhysics physics { get { return mapPhysics; } }
        public float width { get { return mapTex.Width; } }
        public float height { get { return mapTex.Height; } }

        public Teleporter [] teleporters
        {
            
            set { _teleporters = value;}
        }
        // Constructor
        public Map(ContentManager content, string mapFile)
        {
            //We need to break the image into a three main arrays. 
            //Before this all images in the game are Texture2D

            mapTex = content.Load<Texture2D>(mapFile);

            // Map data stores unsigned ints
            mapData = new uint[mapTex.Width * mapTex.Height];

            //Hold the map dimensions in meters.
            mapSize = new Vector2(mapTex.Width, mapTex.Height);

            //Create a MapPhysics object, to be used when manipulating the map.
            mapPhysics = new MapPhysics(mapTex);

            //This is a one dimensional array, stores raw pixel values.
            pixelLevelData = new uint[mapTex.Width * mapTex.Height];
            // Copies the whole texture so pixelLevelData starts as an exact per-pixel copy of the
            // level image before any deformation.
            mapTex.GetData<uint>(pixelLevelData, 0, mapTex.Width * mapTex.Height);

            //List of explosion sites on the map.
            deformations = new List<Deformation>();

        }
        /// <summary>
        /// The safe zone spans 25 units right and down from the given point; the door zone is twice
        /// that size and shifted 25 units left, so it starts before the safe zone. Example: zone
        /// (100, 200) gives safe (100..125, 200..225) and door (75..125, 200..250).
        /// </summary>
        public void setSafeZone(Vector2 zone) { 
        //Player is currently about 5 m wide and 5m heigh, player's position is the center of the player
        //This position can be above the ground, make the safe zone too small, so it attempts to teleport the player 
        //even though the player is not within the zone. The default zone is a cube, but 50m wide and 50m tall.
        safeZone = new BoundingBox(new Vector3(zone, 0),new Vector3(zone.X + 25, zone.Y + 25, 0));
        zone.X = zone.X - 25;
        doorZone = new BoundingBox(new Vector3(zone, 0), new Vector3(zone.X + 50, zone.Y + 50, 0));
        }

        public void DeformLevel(Deformation deform, SpriteBatch spriteBatch)
        {
            // deformData is filled but not passed on; the physics update reads the deformation
            // texture directly.
            uint[] deformData = new uint[deform.deform.Width * deform.deform.Height];
            deform.deform.GetData<uint>(deformData, 0, deform.deform.Width * deform.deform.Height);
            // Both the pixel array and the texture are passed by reference so the physics object
            // can change the level data and the drawn map together.
            mapPhysics.updateMapStructure(deform.deform, deform.position, ref pixelLevelData, ref mapTex);
            deformations.Add(deform);

        }
        public void reformLevel(int xLoc,int yLoc,int width, int height) {
            mapPhysics.addData(xLoc, yLoc, width, height);
        }

        public int [] getHeight(int x, int y, int w) {
        return mapPhysics.getHeight(x, y, w);
        }
        public bool getHeight(int x, int y, int w, int h) {
            return mapPhysics.getHeight(x, y, w,h);
        }
        public int getCeiling(int xLoc,int yLoc,int width) {
        return mapPhysics.getCeiling(xLoc, yLoc, width);
        }
        public BoundingBox getSafeZone() {
            return safeZone;
        }
        public BoundingBox getDoorZone() {
            return doorZone;
        }
        /// <summary>
        /// Returns the first telepad the box touches, in array order, and advances only that pad's
        /// cycle; Vector2.Zero means no teleport, so a real destination at the origin cannot be
        /// told apart.
        /// </summary>
        public Vector2 checkTeleport(BoundingBox box) {
            if (_teleporters != null)
            {
                for (int i = 0; i < _teleporters.Length; i++)
                {
                    if (_teleporters[i].checkOnTelepad(box))
                    {
                        return _teleporters[i].teleportLocation();
                    }
                }
            }
            return Vector2.Zero;
        }
    } // class Map
} // namespace LGM_Game
