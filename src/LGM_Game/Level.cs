namespace LGM_Game
{
    /// <summary>
    /// One level's data: the map whose opaque pixels are the ground, the background, where aliens
    /// come out and where they are saved, how many come and must be saved, and the actions the
    /// player may give.
    /// </summary>
    public class Level
    {
        public string _name;
        public string _map;
        public string _back;
        public int _startX, _startY;
        public int _endX, _endY;
        public int _aliens;
        public int _saves;
        /// <summary>Seconds between two aliens coming out.</summary>
        public int _spawnRate;
        /// <summary>An Avatar.AvatarOrientation value: the way the aliens first walk.</summary>
        public int _direction;
        /// <summary>
        /// Uses of drill, block, bomb, laser, jetpack, climb and build; the suicide slot 7 has no
        /// count and is unlimited.
        /// </summary>
        public int[] _actions;
        public Teleporter[] _teleporters;

        public Level(string name, string map, string back, int startX, int startY, int endX, int endY,
                     int aliens, int saves, int spawnRate, Avatar.AvatarOrientation direction, int[] actions)
        {
            _name = name;
            _map = map;
            _back = back;
            _startX = startX;
            _startY = startY;
            _endX = endX;
            _endY = endY;
            _aliens = aliens;
            _saves = saves;
            _spawnRate = spawnRate;
            _direction = (int)direction;
            _actions = actions;
        }
    }
}
