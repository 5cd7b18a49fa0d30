/*
 * Blends Unity's global RenderSettings toward a RenderSettingsInfo target inside a coroutine. Each
 * setting has an is flag, and only flagged settings change. Fog on/off, fog mode and skybox switch
 * at the start. Continuous values are lerped from the values captured when the transition starts.
 * At the end the exact targets are written and the optional callback runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ScriptingLibrary
{
public class RenderSettingsManager : Singleton<RenderSettingsManager>
{
	[System.Serializable]
	public class RenderSettingsInfo
	{
		// General
		public int SceneIndex;
		/// <summary>
		/// Blend length in seconds, used unless the caller passes an override.
		/// </summary>
		public float TransitionTime;
		
		// Fog Settings
		public bool isFog; public bool fog;
		/// <summary>
		/// The From fields are scratch values written at the start of each transition. Being
		/// internal, Unity does not serialize or show them.
		/// </summary>
		public bool isFogColor; public Color fogColor; internal Color fogColorFrom;
		public bool isFogMode; public FogMode fogMode;
		public bool isFogDensity; public float fogDensity; internal float fogDensityFrom;
		public bool isLinearFogStart; public float linearFogStart; internal float linearFogStartFrom;
		public bool isLinearFogEnd; public float linearFogEnd; internal float linearFogEndFrom;

		// Ambient Light Settings
		public bool isAmbientLight; public Color ambientLight; internal Color ambientLightFrom;
		
		// Skybox Settings
		public bool isSkybox; public Material skybox;
		
		// Sun Settings
		public bool isHaloStrength; public float haloStrength; internal float haloStrengthFrom;
		public bool isFlareStrength; public float flareStrength; internal float flareStrengthFrom;
		public bool isFlareFadeSpeed; public float flareFadeSpeed; internal float flareFadeSpeedFrom;
	}
	
	/// <summary>
	/// Looked up by SceneIndex; List.Find returns the first entry that matches.
	/// </summary>
	public List<RenderSettingsInfo> RenderSettingsList = new List<RenderSettingsInfo>();
	
	internal override void Initialize()
	{
		
	}
	
	public void RenderSettingsTransitionNextScene(float? TransitionTimeOverride = null, System.Action CallbackComplete = null)
	{
		// Looks for the entry one past the current scene index, for example 3 when the current
		// scene is 2. If no entry matches, nothing happens and the callback is never invoked.
		RenderSettingsInfo SettingsToLoad = RenderSettingsList.Find(rs => rs.SceneIndex == Singleton<SceneManager>.Instance.SceneIndexCurrent + 1);
		if (SettingsToLoad != null) { RenderSettingsTransition(SettingsToLoad, TransitionTimeOverride, CallbackComplete); }
	}
	
	public void RenderSettingsTransition(RenderSettingsInfo SettingsToLoad, float? TransitionTimeOverride = null, System.Action CallbackComplete = null)
	{
		// A null target returns without starting the coroutine, so the callback does not run.
		if (SettingsToLoad == null) { return; }
		
		StartCoroutine(DoRenderSettingsTransition(SettingsToLoad, TransitionTimeOverride, CallbackComplete));
	}
	
	private IEnumerator DoRenderSettingsTransition(RenderSettingsInfo SettingsToLoad, float? TransitionTimeOverride = null, System.Action CallbackComplete = null)
	{
		if (SettingsToLoad == null) { yield break; }
		
		// An override of 0.5 replaces a stored TransitionTime of 2.
		float transitionTime = TransitionTimeOverride.HasValue ? TransitionTimeOverride.Value : SettingsToLoad.TransitionTime;
		// Starts at one frame's delta, so with a 1-second transition and a 0.02-second frame, the
		// first blend step is already at 2%. If the transition time is no longer than one frame,
		// the loop is skipped and the targets are applied directly below. Delta time is scaled, so
		// a Time.timeScale of 0 holds the blend in place.
		float transitionTimeCurrent = Time.deltaTime;
		float transitionPercent = transitionTimeCurrent / transitionTime;
		
		// The starting values are captured before anything is changed, so each lerp begins from
		// what was on screen.
		SettingsToLoad.fogColorFrom = RenderSettings.fogColor;
		SettingsToLoad.fogDensityFrom = RenderSettings.fogDensity;
		SettingsToLoad.linearFogStartFrom = RenderSettings.fogStartDistance;
		SettingsToLoad.linearFogEndFrom = RenderSettings.fogEndDistance;
		SettingsToLoad.ambientLightFrom = RenderSettings.ambientLight;
		SettingsToLoad.haloStrengthFrom = RenderSettings.haloStrength;
		SettingsToLoad.flareStrengthFrom = RenderSettings.flareStrength;
		SettingsToLoad.flareFadeSpeedFrom = RenderSettings.flareFadeSpeed;
		
		// These settings cannot be interpolated, so they switch at the start.
		if (SettingsToLoad.isFog) { RenderSettings.fog = SettingsToLoad.fog; }
		if (SettingsToLoad.isFogMode) { RenderSettings.fogMode = SettingsToLoad.fogMode; }
		if (SettingsToLoad.isSkybox) { RenderSettings.skybox = SettingsToLoad.skybox; }
		
		while (transitionTimeCurrent < transitionTime)
		{
			// Mathf.Lerp and Color.Lerp clamp the percent to the range 0 to 1.
			if (SettingsToLoad.isFogColor) { RenderSettings.fogColor = Color.Lerp(SettingsToLoad.fogColorFrom, SettingsToLoad.fogColor, transitionPercent); }
			if (SettingsToLoad.isFogDensity) { RenderSettings.fogDensity = Mathf.Lerp(SettingsToLoad.fogDensityFrom, SettingsToLoad.fogDensity, transitionPercent); }
			if (SettingsToLoad.isLinearFogStart) { RenderSettings.fogStartDistance = Mathf.Lerp(SettingsToLoad.linearFogStartFrom, SettingsToLoad.linearFogStart, transitionPercent); }
			if (SettingsToLoad.isLinearFogEnd) { RenderSettings.fogEndDistance = Mathf.Lerp(SettingsToLoad.linearFogEndFrom, SettingsToLoad.linearFogEnd, transitionPercent); }
			if (SettingsToLoad.isAmbientLight) { RenderSettings.ambientLight = Color.Lerp(SettingsToLoad.ambientLightFrom, SettingsToLoad.ambientLight, transitionPercent); }
			if (SettingsToLoad.isHaloStrength) { RenderSettings.haloStrength = Mathf.Lerp(SettingsToLoad.haloStrengthFrom, SettingsToLoad.haloStrength, transitionPercent); }
			if (SettingsToLoad.isFlareStrength) { RenderSettings.flareStrength = Mathf.Lerp(SettingsToLoad.flareStrengthFrom, SettingsToLoad.flareStrength, transitionPercent); }
			if (SettingsToLoad.isFlareFadeSpeed) { RenderSettings.flareFadeSpeed = Mathf.Lerp(SettingsToLoad.flareFadeSpeedFrom, SettingsToLoad.flareFadeSpeed, transitionPercent); }
			
			yield return null;
			// The elapsed time is advanced after the yield, so each frame's percent reflects the
			// delta time of the frame just run.
			transitionTimeCurrent += Time.deltaTime;
			transitionPercent = transitionTimeCurrent / transitionTime;
		}
		
		// The last percent inside the loop is below 1, so the targets are written exactly here.
		if (SettingsToLoad.isFogColor) { RenderSettings.fogColor = SettingsToLoad.fogColor; }
		if (SettingsToLoad.isFogDensity) { RenderSettings.fogDensity = SettingsToLoad.fogDensity; }
		if (SettingsToLoad.isLinearFogStart) { RenderSettings.fogStartDistance = SettingsToLoad.linearFogStart; }
		if (SettingsToLoad.isLinearFogEnd) { RenderSettings.fogEndDistance = SettingsToLoad.linearFogEnd; }
		if (SettingsToLoad.isAmbientLight) { RenderSettings.ambientLight = SettingsToLoad.ambientLight; }
		if (SettingsToLoad.isHaloStrength) { RenderSettings.haloStrength = SettingsToLoad.haloStrength; }
		if (SettingsToLoad.isFlareStrength) { RenderSettings.flareStrength = SettingsToLoad.flareStrength; }
		if (SettingsToLoad.isFlareFadeSpeed) { RenderSettings.flareFadeSpeed = SettingsToLoad.flareFadeSpeed; }
		
		// Runs only after every flagged target has been applied.
		if (CallbackComplete != null) { CallbackComplete(); }
	}
}
}
