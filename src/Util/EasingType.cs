/*
 * Names the easing curve shapes, from an instant step up to quintic.
 */
namespace Util {

	public enum EasingType {
		Step,
		Linear,
		Sine,
		Quadratic,
		Cubic,
		Quartic,
		Quintic
	}
}
