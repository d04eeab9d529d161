// Stand-in for the Unity engine (UnityEngine): materials, renderers, cameras and textures. There is
// no renderer: Camera.Render draws nothing, so pictures are blank, but EncodeToPNG writes a real PNG.
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Camera : Component
    {
        public RenderTexture targetTexture;

        public void Render()
        {
        }
    }

    public enum TextureFormat { RGB24 }

    public class Texture : Object
    {
        internal readonly byte[] pixels;

        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        public int width { get; }
        public int height { get; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : base(width, height) { }

        public static RenderTexture active { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height) { }

        /// <summary>Copies a block of pixels from the active render texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int row = 0; row < (int)source.height; row++)
                Array.Copy(from.pixels, (((int)source.y + row) * from.width + (int)source.x) * 3,
                           pixels, ((destY + row) * width + destX) * 3, (int)source.width * 3);
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            using MemoryStream stream = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, stream);
            return stream.ToArray();
        }
    }
}
