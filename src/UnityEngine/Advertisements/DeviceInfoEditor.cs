/*
 * Device info whose name() always returns the fixed string "editor".
 */
namespace UnityEngine.Advertisements {
internal class DeviceInfoEditor : DeviceInfoPlatform {
	public override string name () {
		return "editor";
	}
}
}
