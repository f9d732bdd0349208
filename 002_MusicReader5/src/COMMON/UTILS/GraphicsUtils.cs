/*
 * Loads an image file into an XNA Texture2D, optionally recolouring it to a single foreground
 * colour. Android's BitmapFactory decodes the file as 32-bit ARGB, which is then unpacked into an
 * RGBA byte array. Each pixel is cleaned or recoloured, and the result is uploaded to a texture on
 * CCDrawManager's graphics device, which must already exist.
 */
using System;
using Android.Graphics;
using Cocos2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MusicReader5_DB;


namespace COMMON.UTILS
{
    class GraphicsUtils
    {
        public static Texture2D createColoredTexture2D(String path, Boolean changeForegroundColor, CCColor4B foregroundColor)
        {
            int textureWidth = 1;
            int textureHeight = 1;

            var options = new BitmapFactory.Options();
            options.InPreferredConfig = Android.Graphics.Bitmap.Config.Argb8888;

            var bitmap = BitmapFactory.DecodeFile(path, options);

            // Holds one packed int per pixel, row by row; passing the width as the stride keeps
            // the rows contiguous.
            var pixels = new int[bitmap.Height * bitmap.Width];

            bitmap.GetPixels(pixels, 0, bitmap.Width, 0, 0, bitmap.Width, bitmap.Height);


            textureWidth = bitmap.Width;
            textureHeight = bitmap.Height;

            var texture2DData = new byte[pixels.Length * 4];
            for (var i = 0; i < pixels.Length; ++i)
            {
                var value = pixels[i];
                // Android packs each pixel as ARGB with alpha in the top byte, and the bytes are
                // reordered to R, G, B, A for SurfaceFormat.Color. For example, 0x80FF0000 becomes
                // FF, 00, 00, 80. The & 0xFF mask drops the sign bits that >> shifts in for
                // negative values.
                texture2DData[(4 * i) + 0] = (byte)((value >> 16) & 0xFF); // R
                texture2DData[(4 * i) + 1] = (byte)((value >> 8) & 0xFF);  // G
                texture2DData[(4 * i) + 2] = (byte)((value >> 0) & 0xFF);  // B
                texture2DData[(4 * i) + 3] = (byte)((value >> 24) & 0xFF); // A
            }

            // Recolour mode: a pixel with alpha above 5 and every channel below 250 takes the
            // foreground colour and keeps its alpha, and every other pixel becomes fully
            // transparent black. For example, opaque black (0,0,0,255) becomes the foreground
            // colour at alpha 255, while opaque white is cleared.
            if (changeForegroundColor)
            {
                // grayAsByte carries the foreground colour's R component.
                byte grayAsByte = foregroundColor.R;
                byte blueAsByte = foregroundColor.B;
                byte greenAsByte = foregroundColor.G;
                var size = texture2DData.Length;
                for (var i = 0; i < size; i += 4)
                {
                    var A = i + 3;
                    var R = i + 0;
                    var G = i + 1;
                    var B = i + 2;
                    if (texture2DData[A] > 5 && texture2DData[R] < 250 && texture2DData[G] < 250 && texture2DData[B] < 250)
                    {
                        texture2DData[A] = texture2DData[A];

                        texture2DData[R] = grayAsByte;
                        texture2DData[G] = greenAsByte;
                        texture2DData[B] = blueAsByte;


                    }
                    else
                    {
                        //set pixel colors to null
                        texture2DData[A] = 0x0;
                        texture2DData[R] = 0;
                        texture2DData[G] = 0;
                        texture2DData[B] = 0;
                    }

                }
            }
            else
            {
                // Plain mode keeps colours but clears pixels whose alpha is below 5 or that are
                // exactly white (255 in every channel). A pixel with alpha exactly 5 survives here
                // but is cleared in recolour mode.
                var size = texture2DData.Length;
                for (var i = 0; i < size; i += 4)
                {
                    var A = i + 3;
                    var R = i + 0;
                    var G = i + 1;
                    var B = i + 2;
                    if (texture2DData[A] < 5 ||(texture2DData[R] > 254 && texture2DData[G] > 254 && texture2DData[B] > 254))
                    {
                        //set pixel colors to null
                        texture2DData[A] = 0x0;
                        texture2DData[R] = 0;
                        texture2DData[G] = 0;
                        texture2DData[B] = 0;
                    }

                }
            }



            // Width and height come from the bitmap, so the array holds exactly width × height × 4
            // bytes, as SetData expects. No mipmaps are created.
            Texture2D texture = new Texture2D(
                   CCDrawManager.GraphicsDevice,
                    textureWidth,
                   textureHeight,
                   false,
                   SurfaceFormat.Color
                   );

            texture.SetData(texture2DData);
            return texture;
        }

    }
}
