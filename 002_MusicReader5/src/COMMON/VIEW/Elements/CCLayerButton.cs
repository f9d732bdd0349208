/*
 * Draws a Cocos2D layer as a rounded rectangle in its color and opacity with an optional tinted
 * icon on top, and runs Action on the main thread when one touch begins and ends inside its
 * bounds. The Color, Opacity, ForegroundColor and size setters set nextUpdate only when the value
 * changes; Draw then rebuilds the background texture once and clears the flag. Setting a new
 * IconPath drops the cached icon, and Draw reloads it from the app assets through a copy in the
 * temp folder. The background is built pixel by pixel, and ColorBorder shapes it into corners,
 * border and shadow.
 */
using System;
using System.Collections.Generic;
using Cocos2D;
using COMMON.UTILS;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace COMMON.VIEW.Elements
{
    class CCLayerButton : CCLayerRGBA
    {
        /// <summary>
        /// Set by any setter that changes the look; Draw rebuilds the background only while this is
        /// true.
        /// </summary>
        bool nextUpdate = false;
        public Action Action = null;
		private string iconPath_ = null;
		private Texture2D backgroundTexture = null;
		private Texture2D iconTexture = null;
		private CCColor3B foreground_ = CCColor3B.Black;
        /// <summary>
        /// Whether the last single touch began inside the bounds; a release counts only if this is
        /// true.
        /// </summary>
        private bool downInView = false;
		/// <summary>
		/// Corner radius in pixels for the background; with a border of 1, the layer must be at
		/// least 32 by 32 pixels or the texture build throws.
		/// </summary>
		private int borderRadius = 15;

		public CCLayerButton()
        {
            // AllAtOnce mode delivers touch lists to the TouchesBegan and TouchesEnded overrides
            // below.
            TouchMode = CCTouchMode.AllAtOnce;
            TouchEnabled = true;
        }

        public override CCColor3B Color
        {
            get { return base.Color; }
            set
            {
                if (!base.Color.Equals(value))
                {
                    nextUpdate = true;
                }
                base.Color = value;
            }
        }

        public CCColor3B ForegroundColor
        {
            get { return foreground_; }
            set
            {
                if (!foreground_.Equals(value))
                {
                    nextUpdate = true;
                }
                foreground_ = value;
            }
        }

        public string IconPath
        {
            get { return iconPath_; }
            set
            {
				// The old icon texture is disposed only when the path really changes; Draw creates
				// the new one lazily.
				if (iconPath_ != value)
				{
					if (iconTexture != null)
					{
						iconTexture.Dispose();
					}
                    iconTexture = null;
				}
				iconPath_ = value;
            }
        }

        public override byte Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                if (base.Opacity != value)
                {
                    nextUpdate = true;
                }
                base.Opacity = value;
            }
        }

        public void ChangeWidthAndHeight(float w, float h)
        {
            CCSize newContentSize = new CCSize(w, h);
            // Comparing with the current size keeps a same-size call from forcing a rebuild.
            if (!ContentSize.Equals(newContentSize))
            {
                nextUpdate = true;
            }
            ContentSize = new CCSize(w, h);
        }

        public override void Draw()
        {
            if (nextUpdate)
            {
                // The previous texture is disposed before the replacement is built, so each
                // rebuild frees the graphics memory of the last one.
                if (backgroundTexture != null)
                {
                    backgroundTexture.Dispose();
                }
                List<Microsoft.Xna.Framework.Color> list = new List<Microsoft.Xna.Framework.Color>();
                // Border and fill share this one color, so ColorBorder in effect only cuts out the
                // corners.
                list.Add((Microsoft.Xna.Framework.Color)new CCColor4B(Color.R, Color.G, Color.B, Opacity));
				// Sizes are truncated to whole pixels; a thickness of 1, a radius of 15 and no
				// shadow are fixed here.
				backgroundTexture = CreateRoundedRectangleTexture(CCDrawManager.GraphicsDevice, (int)ContentSize.Width, (int)ContentSize.Height, 1, borderRadius, 0, list, list, 0, 0);
                nextUpdate = false;
            }
            // With no icon path, CreateIconTexture returns null, so this check repeats on every
            // frame without loading anything.
            if (iconTexture == null)
            {
                iconTexture = CreateIconTexture();
            }

            GraphicsDevice device = CCDrawManager.GraphicsDevice;
            // 处理混合模式（AlphaBlend）
            BlendState blendState = device.BlendState; // 保存当前混合模式

            // SpriteBatch.Begin replaces the blend, depth, rasterizer and sampler states, so they
            // are saved here and restored after End for the rest of the scene's drawing.
            DepthStencilState depthState = device.DepthStencilState;
            RasterizerState rasterizerState = device.RasterizerState;
            SamplerState samplerState = device.SamplerStates[0];

            var spriteBatch = CCDrawManager.spriteBatch;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null);

            // Both textures are stretched onto the layer's rectangle in world coordinates; the
            // source rectangle covers the whole background texture.
            CCRect r = WorldBoundingBox;
            var rr = new Microsoft.Xna.Framework.Rectangle(
                            (int)r.Origin.X, (int)r.Origin.Y, (int)r.Size.Width, (int)r.Size.Height);

            spriteBatch.Draw(backgroundTexture, rr, new Microsoft.Xna.Framework.Rectangle(0, 0, (int)ContentSize.Width, (int)ContentSize.Height), Microsoft.Xna.Framework.Color.White * 255.0f);
            if (iconTexture != null)
            {
                spriteBatch.Draw(iconTexture, rr, new Microsoft.Xna.Framework.Rectangle(0, 0, iconTexture.Width, iconTexture.Height), Microsoft.Xna.Framework.Color.White * 255.0f);
            }
            spriteBatch.End();

            device.BlendState = blendState;
            device.DepthStencilState = depthState;
            device.RasterizerState = rasterizerState;
            device.SamplerStates[0] = samplerState;
        }

		public Texture2D CreateIconTexture()
		{
            if (iconPath_ == null) return null;

			// Asset paths are relative, so a leading slash is removed before opening.
			string pathAsset = iconPath_;
			if (pathAsset.StartsWith("/"))
			{
				pathAsset = pathAsset.Substring(1);
			}

			Android.Content.Res.AssetManager assets = MusicReader5.MRActivity.instance.Assets;
			System.IO.Stream stream = assets.Open(pathAsset);
			string[] urlSplit = pathAsset.Split("/");
			string fileName = urlSplit[urlSplit.Length - 1];
			// The asset is copied to the temp folder under its file name, overwriting any earlier
			// copy, because the tinting helper takes a file path.
			string fpath = System.IO.Path.Combine(MusicReader5.FolderConfig.getTempFolder(), fileName);
			System.IO.FileStream file = System.IO.File.Create(fpath);
			stream.CopyTo(file);
			stream.Close();
			file.Close();
			stream.Dispose();
			file.Dispose();
			string path = fpath;

            // The icon is tinted with the foreground color as it is at load time.
            Texture2D icon = GraphicsUtils.createColoredTexture2D(path, true, foreground_);
            return icon;
		}

		public override void TouchesBegan(List<CCTouch> touches)
        {
            // Multi-touch gestures are ignored, leaving downInView as it was.
            if (touches.Count == 1)
            {
                downInView = BoundingBox.ContainsPoint(touches[0].Location);
            }
        }

		public override void TouchesEnded(List<CCTouch> touches)
		{
            if (touches.Count == 1)
            {
                if (Action != null && downInView)
                {
                    // The release must also be inside the bounds, so dragging off the button
                    // cancels the tap.
                    if (BoundingBox.ContainsPoint(touches[0].Location))
                    {
                        // Action is queued on the main thread rather than run inside the touch
                        // handler.
                        MusicReader5.MainThreadScheduler.schedule(Action);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a width by height texture pixel by pixel. Each pixel first gets a fill color
        /// based on the number of background colors: one gives a solid fill, two a gradient, and
        /// three or four a blend of gradients. ColorBorder then shapes the pixel. Throws
        /// ArgumentException when a color list is empty, the radius or thickness is below 1,
        /// thickness plus radius exceeds half of either side, or the shadow exceeds the radius.
        /// </summary>
        public Texture2D CreateRoundedRectangleTexture(
            GraphicsDevice graphics,
            int width,
            int height,
            int borderThickness,
            int borderRadius,
            int borderShadow,
            List<Microsoft.Xna.Framework.Color> backgroundColors,
            List<Microsoft.Xna.Framework.Color> borderColors,
            float initialShadowIntensity,
            float finalShadowIntensity
        )
        {
            if (backgroundColors == null || backgroundColors.Count == 0)
                throw new ArgumentException(
                    "Must define at least one background color (up to four)."
                );
            if (borderColors == null || borderColors.Count == 0)
                throw new ArgumentException(
                    "Must define at least one border color (up to three)."
                );
            if (borderRadius < 1)
                throw new ArgumentException("Must define a border radius (rounds off edges).");
            if (borderThickness < 1)
                throw new ArgumentException("Must define border thikness.");
            // Example: with a thickness of 1 and a radius of 15, a height of 31 gives 31/2 = 15 by
            // integer division, and 16 > 15 throws.
            if (
                borderThickness + borderRadius > height / 2
                || borderThickness + borderRadius > width / 2
            )
                throw new ArgumentException(
                    "Border will be too thick and/or rounded to fit on the texture."
                );
            if (borderShadow > borderRadius)
                throw new ArgumentException(
                    "Border shadow must be lesser in magnitude than the border radius (suggeted: shadow <= 0.25 * radius)."
                );

            var texture = new Texture2D(
                graphics,
                width,
                height,
                false,
                SurfaceFormat.Color
            );
            var data = new Microsoft.Xna.Framework.Color[width * height];
            // iy walks the columns and ix the rows, so data[iy + width * ix] is in row order as
            // SetData expects.
            for (int iy = 0; iy < texture.Width; iy++)
            {
                for (int ix = 0; ix < texture.Height; ix++)
                {
                    switch (backgroundColors.Count)
                    {
                        case 4:
                            var topBG = Microsoft.Xna.Framework.Color.Lerp(
                                backgroundColors[0],
                                backgroundColors[1],
                                (float)ix / (width - 1)
                            );
                            var bottomBG = Microsoft.Xna.Framework.Color.Lerp(
                                backgroundColors[2],
                                backgroundColors[3],
                                (float)ix / (height - 1)
                            );
                            data[iy + (width * ix)] = Microsoft.Xna.Framework.Color.Lerp(
                                topBG,
                                bottomBG,
                                (float)iy / (width - 1)
                            );
                            break;
                        case 3:
                            var topBG3 = Microsoft.Xna.Framework.Color.Lerp(
                                backgroundColors[0],
                                backgroundColors[1],
                                (float)ix / (width - 1)
                            );
                            var bottomBG3 = Microsoft.Xna.Framework.Color.Lerp(
                                backgroundColors[1],
                                backgroundColors[2],
                                (float)ix / (height - 1)
                            );
                            data[iy + (width * ix)] = Microsoft.Xna.Framework.Color.Lerp(
                                topBG3,
                                bottomBG3,
                                (float)iy / (width - 1)
                            );
                            break;
                        case 2:
                            var leftBG = Microsoft.Xna.Framework.Color.Lerp(
                                backgroundColors[0],
                                backgroundColors[1],
                                (float)iy / (width - 1)
                            );
                            data[iy + (width * ix)] = leftBG;
                            break;
                        default:
                            data[iy + (width * ix)] = backgroundColors[0];
                            break;
                    }
                    // ColorBorder receives iy as x and ix as y.
                    data[iy + (width * ix)] = ColorBorder(
                        iy,
                        ix,
                        width,
                        height,
                        borderThickness,
                        borderRadius,
                        borderShadow,
                        data[iy + (width * ix)],
                        borderColors,
                        initialShadowIntensity,
                        finalShadowIntensity
                    );
                }
            }
            texture.SetData(data);
            return texture;
        }

        private Microsoft.Xna.Framework.Color ColorBorder(
            int x,
            int y,
            int width,
            int height,
            int borderThickness,
            int borderRadius,
            int borderShadow,
            Microsoft.Xna.Framework.Color initialColor,
            List<Microsoft.Xna.Framework.Color> borderColors,
            float initialShadowIntensity,
            float finalShadowIntensity
        )
        {
            // Pixels inside the rectangle inset by thickness plus radius keep their fill color.
            var middle = new Microsoft.Xna.Framework.Rectangle(
                borderThickness + borderRadius,
                borderThickness + borderRadius,
                width - 2 * (borderThickness + borderRadius),
                height - 2 * (borderThickness + borderRadius)
            );
            if (middle.Contains(x, y))
                return initialColor;

            // closest becomes the nearest point of that inset rectangle: a corner for corner
            // pixels, an edge point for side pixels. If it stays zero, the pixel keeps its fill.
            Vector2 closest = Vector2.Zero;
            var dot = new Vector2(x, y);

            if (x < borderThickness + borderRadius)
            {
                if (y < borderRadius + borderThickness)
                {
                    closest = new Vector2(
                        borderRadius + borderThickness,
                        borderRadius + borderThickness
                    );
                }
                else if (y > height - (borderRadius + borderThickness))
                {
                    closest = new Vector2(
                        borderRadius + borderThickness,
                        height - (borderRadius + borderThickness)
                    );
                }
                else
                {
                    closest = new Vector2(borderRadius + borderThickness, y);
                }
            }
            else if (x > width - (borderRadius + borderThickness))
            {
                if (y < borderRadius + borderThickness)
                {
                    closest = new Vector2(
                        width - (borderRadius + borderThickness),
                        borderRadius + borderThickness
                    );
                }
                else if (y > height - (borderRadius + borderThickness))
                {
                    closest = new Vector2(
                        width - (borderRadius + borderThickness),
                        height - (borderRadius + borderThickness)
                    );
                }
                else
                {
                    closest = new Vector2(width - (borderRadius + borderThickness), y);
                }
            }
            else
            {
                if (y < borderRadius + borderThickness)
                {
                    closest = new Vector2(x, borderRadius + borderThickness);
                }
                else if (y > height - (borderRadius + borderThickness))
                {
                    closest = new Vector2(x, height - (borderRadius + borderThickness));
                }
            }

            if (!closest.Equals(Vector2.Zero))
            {
                var distance = Vector2.Distance(dot, closest);
                // Worked example with a thickness of 1 and a radius of 15 (inset 16): pixel (3,3)
                // is 18.4 from (16,16) and turns transparent, (4,4) at 17.0 takes the border
                // color, and (5,5) at 15.6 keeps the fill.
                if (distance > borderRadius + borderThickness + 1)
                {
                    return Microsoft.Xna.Framework.Color.Transparent;
                }
                else if (distance > borderRadius + 1)
                {
                    // With three or more colors, the border blends from the third color at its
                    // inner side through the second to the first at its outer side, over halves of
                    // the thickness; with one or two colors, only the first is used.
                    if (borderColors.Count > 2)
                    {
                        var diff = distance - borderRadius;
                        if (diff < (borderThickness / 2))
                            return Microsoft.Xna.Framework.Color.Lerp(
                                borderColors[2],
                                borderColors[1],
                                (float)(diff / (borderThickness / 2d))
                            );
                        return Microsoft.Xna.Framework.Color.Lerp(
                            borderColors[1],
                            borderColors[0],
                            (float)(
                                (diff - borderThickness / 2d)
                                / (borderThickness / 2d)
                            )
                        );
                    }
                    else if (borderColors.Count > 0)
                        return borderColors[0];
                }
                else if (distance > borderRadius - borderShadow + 1)
                {
                    // A band of width borderShadow inside the border darkens the fill, moving from
                    // finalShadowIntensity toward initialShadowIntensity as the distance grows.
                    // With a shadow of 0, as Draw passes, the band is empty and this division is
                    // never reached.
                    var shadow = (distance - (borderRadius - borderShadow)) / borderShadow;
                    var shadowIntensity = initialShadowIntensity - finalShadowIntensity;
                    return DarkenColor(
                        initialColor,
                        (shadowIntensity * shadow)
                            + finalShadowIntensity
                    );
                }
            }
            return initialColor;
        }

        /// <summary>
        /// Mixes the color toward black: an intensity of 0 leaves it unchanged and 1 gives black.
        /// </summary>
        private Microsoft.Xna.Framework.Color DarkenColor(Microsoft.Xna.Framework.Color color, float shadowIntensity)
        {
            return Microsoft.Xna.Framework.Color.Lerp(
                color,
                Microsoft.Xna.Framework.Color.Black,
                shadowIntensity
            );
        }
    }
}
