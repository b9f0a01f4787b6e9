using UnityEngine;
using UMA;

/// <summary>
/// Sits on the scene's UMA maker object, tagged "sceneumamaker", so that scripts not given the
/// generator and libraries in the inspector can find them there.
/// </summary>
public class UMAMakerLegacy : MonoBehaviour {

	public UMAGeneratorBase generator;
	public SlotLibrary slotLibraray;
	public OverlayLibrary overlayLibrary;
	public RaceLibrary raceLibrary;
}
