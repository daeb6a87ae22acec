/*
 * Holds a width and height pair of whole numbers, which can report its area and print itself as
 * text.
 */
using System;
using System.Runtime.CompilerServices;

namespace WeltaVan
{
    [Serializable]
    public class Dimensions2D : IDeepCopyable<Dimensions2D>
	{
		// Properties

		public int Width { get; protected set; }
		public int Height { get; protected set; }

		// Constructor

		public Dimensions2D(int width, int height) {
			Width = width;
			Height = height;
		}

		// Methods

		public int Area() {
			// Multiplies in int arithmetic, so a width of 3 and a height of 4 give 12.
			return Width * Height;
		}

		// Interface Methods

		public Dimensions2D DeepCopy() {
			return this;
		}

		// Object Methods

		public override string ToString()
		{
		    // Width 1920 and height 1080 give "1920x1080".
		    return Width.ToString() + "x" + Height;
		}
	}
}
