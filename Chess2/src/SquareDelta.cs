/*
 * A step between squares; multiplying scales both parts, so <1, -1> * 3 gives <3, -3>.
 */
using System;
using WeltaVan;

namespace Chess2 {
	[Serializable]
	public struct SquareDelta {
		public readonly int Dx;
		public readonly int Dy;

		public SquareDelta(int dx, int dy) {
			Dx = dx;
			Dy = dy;
		}

		public static SquareDelta operator *(SquareDelta vector, int magnatude) {
			return new SquareDelta(vector.Dx*magnatude, vector.Dy*magnatude);
		}

		public override string ToString() {
			return "<{0}, {1}>".FormatX(Dx, Dy);
		}
	}
}
