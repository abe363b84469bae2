/*
 * Static state for the home screen's stage and which UI panel shows.
 */
using UnityEngine;

public class RENRIRENHomeMode
{
	public static int HomeStage;
	public static RENRIRENHomeMode.UIMODE HomeUIMode;
	public enum UIMODE{
		UI_LOAD,
		UI_HOME,
		UI_LEVELS,
		UI_STAGES,
		UI_SHOP,
		UI_SETTINGS
	};
}
