using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LGM_Game
{
    public class Teleporter
    {
        Vector2 _location;
        List<Vector2> _outputLocations;
        int _outputIndex;
        //Telepad is the boundries for entering a Telepad
        BoundingBox _telepad;

        bool _bActive;
        public Teleporter(Vector2 location, bool active)
        {
            _location = location;
            _bActive = active;
            _outputLocations = new List<Vector2>();

            // Telepad area is 5m long, and 40m tall currently
            _telepad = new BoundingBox(new Vector3(location, 0),new Vector3(location.X + 5, location.Y +40, 0));
        }
        public void addLocation(Vector2 location)
        {
            _outputLocations.Add(location);
        }
        public bool checkOnTelepad(BoundingBox bx) { 
        //Used to check to see if we are standing on a Telepad

            if(bx.Intersects(_telepad))
            return true;

        return false;
        }
        public Vector2 teleportLocation() {
        //Returns each teleport location in a cycle. Whenever it reaches the end of the list
        //it returns the first element.

            int temp = _outputIndex;
            // The index advances before returning, so successive uses cycle through the
            // destinations in the order they were added.
            _outputIndex++;

            if (_outputIndex >= _outputLocations.Count)
                _outputIndex = 0;

            // With no destinations added this indexes an empty list and throws, so every active
            // pad needs at least one addLocation call.
            return _outputLocations[temp];
        }
    }
}
