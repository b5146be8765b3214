/*
 * Holds a font as glyph metrics keyed by character, plus one alpha-only texture atlas. LoadFont
 * fills both through a FontBuilder sized to that texture, and the indexer reads glyphs afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;

using RalviRel.Algae.Graphics;

namespace RalviRel.Hologine.Graphics
{
	public class Font : IDisposable
	{
		public Renderer Renderer { get; private set; }
		public Texture2D Texture { get; private set; }
		public int FontHeight { get; private set; }

		/// <summary>
		/// For a character outside the loaded range, TryGetValue leaves f at its default, so that
		/// default FontGlyph is returned instead of an exception.
		/// </summary>
		public FontGlyph this[char index] {
			get {
				FontGlyph f;
				glyphs.TryGetValue (index, out f);
				return f;
			}
		}

		private Dictionary <char, FontGlyph> glyphs = new Dictionary<char, FontGlyph> ();

		public Font (Renderer renderer, int width, int height)
		{
			Renderer = renderer;
			Texture = new Texture2D (renderer, width, height, TextureFormat.Alpha);
		}

		public void LoadFont (Stream stream, int size, char start = ' ', char end = '~')
		{
			// Clearing first lets LoadFont run again, since Add would otherwise throw on a
			// duplicate character.
			glyphs.Clear ();
			FontHeight = size;

			using (var fontBuilder = new FontBuilder (stream, size, Texture.Width, Texture.Height))
			{
				// The end character is included, so the default range loads '~' too.
				for (char c = start; c <= end; ++c)
				{
					glyphs.Add (c, fontBuilder.BuildGlyph (c));
				}

				fontBuilder.Finish (Texture);
			}
		}

		public void Dispose ()
		{
			Texture.Dispose ();
		}
	}
}
