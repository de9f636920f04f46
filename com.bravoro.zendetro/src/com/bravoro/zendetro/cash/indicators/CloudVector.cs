/*
 * A two-line indicator matrix. Both lines are growable vectors that start with the same capacity,
 * and the colours and gradient mode are stored for drawing the fill between the lines. Add appends
 * the same value to both lines, so they stay the same length. Consumers can lock on AccessSync
 * while reading.
 */
namespace com.bravoro.zendetro.cash.indicators {
	public class CloudVector : IDoubleMatrix {
		public const int GRADIENT_NONE = 0;
		public const int GRADIENT_SIMPLE = 1;
		/// <summary>
		/// The gradient mode is stored as a plain int, so no check ties it to these three
		/// constants.
		/// </summary>
		public const int GRADIENT_LENEAR = 2;

		private int FFirstLineColor;
		private int FSecondLineColor;
		private int FGradientMethod;
		private ExpandDoubleVector[] FVectors;

		public int FirstLineColor {
			get {
				return FFirstLineColor;
			}
			set {
				FFirstLineColor = value;
			}
		}
		public int SecondLineColor {
			get {
				return FSecondLineColor;
			}
			set {
				FSecondLineColor = value;
			}
		}
		public int GradientMethod {
			get {
				return FGradientMethod;
			}
			set {
				FGradientMethod = value;
			}
		}
		public void Add(double value) {
			// Both lines receive the same value, so they always advance together.
			FVectors[0].Add(value);
			FVectors[1].Add(value);
		}
		private object FAccessSync = new object();
		public CloudVector(int count, int firstLineColor, int secondLineColor, int gradientMethod) {
			FFirstLineColor = firstLineColor;
			FSecondLineColor = secondLineColor;
			FGradientMethod = gradientMethod;
			FVectors = new ExpandDoubleVector[2];
			FVectors[0] = new ExpandDoubleVector(count);
			FVectors[1] = new ExpandDoubleVector(count);
		}
		public IDoubleVector this[int index] {
			get {
				return FVectors[index];
			}
			// The setter ignores the assignment, so the two vectors cannot be replaced.
			set {
			}
		}
		/// <summary>
		/// Always 2, one for each line.
		/// </summary>
		public int Length {
			get {
				return FVectors.Length;
			}
		}
		public object AccessSync {
			get {
				return FAccessSync;
			}
		} 
	}
}
