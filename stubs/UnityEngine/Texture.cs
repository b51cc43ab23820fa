// Stand-in for the Unity engine's textures: Texture2D.LoadImage decodes PNG and JPEG with
// StbImageSharp and takes the image's size; nothing is rendered. Not the engine's code.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Reinitialize(width, height);
        }

        public bool Reinitialize(int width, int height)
        {
            this.width = width;
            this.height = height;
            return true;
        }

        /// <summary>
        /// False on null or undecodable bytes, and the texture keeps its size.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null)
                return false;
            try
            {
                ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                return Reinitialize(image.Width, image.Height);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture { width = width, height = height };

        public static void ReleaseTemporary(RenderTexture temp) => Destroy(temp);
    }
}
