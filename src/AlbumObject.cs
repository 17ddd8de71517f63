/*
 * Serializable record pairing an array of textures with a position, rotation and scale.
 */
using UnityEngine;

public class AlbumObject
{
    [System.Serializable]
    public class AnimationInstance
    {
        public Texture[] textures;

        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scale;
    }
}
