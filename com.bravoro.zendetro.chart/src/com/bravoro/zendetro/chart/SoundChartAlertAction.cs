/*
 * An alert action with code SOUND_ACTION that plays a sound file named by a stored path. Playback
 * goes through one SoundPlayer shared by every instance. Properties, callBack and XmlSettings add
 * the path to the base settings, under "path" and under the "Text" attribute.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using com.bravoro.zendetro.util;
using System.Media;

namespace com.bravoro.zendetro.chart {
	public class SoundChartAlertAction : BaseChartAlertAction	{
		private String soundPath = "";
		/// <summary>
		/// Static, so every instance shares this player, and each Run points it at its own path
		/// before playing.
		/// </summary>
		private static SoundPlayer sound = new SoundPlayer();
		
		public override void Run() {
			if(disableAfterRun) {
				Enabled = false;
			}
			
			sound.SoundLocation = soundPath;
			
			// Errors from a missing or empty path are swallowed, so a bad path never stops the
			// alert from running.
			try {
				sound.Play();
			} catch {}
		}
		
		public override int GetCode() {
			return SOUND_ACTION;
		}
		public String SoundPath {
			get { return soundPath; }
			set { soundPath = value; }
		}
		public override ArrayList Properties {
			get {
				ArrayList lst = base.Properties;
				
				DynProperty p = new DynProperty("path", soundPath, DynProperty.FILENAME,"appearance");
				p.PropertyComment = "Path to file";
				lst.Add(p);
				
				return lst;
			}
		}
		public override void callBack(ArrayList v) {
			base.callBack(v);
			
			DynProperty p = DynProperty.getPropertyByName(v,"path");
			if(p != null) {
				SoundPath = p.Value.ToString();
			}
		}
		public override System.Xml.XmlElement XmlSettings	{
			get {
				XmlElement el = base.XmlSettings;
				el.SetAttribute("ActionCode", GetCode().ToString() );
				el.SetAttribute("Text", soundPath);
				return el;
			}
			set {
				base.XmlSettings = value;
				soundPath = value.Attributes["Text"].Value;
			}
		}
		public override string GetToolTip() {
			// An empty path is shown as <None>.
			return "Action: "+ToString()+"\n'"+(string.IsNullOrEmpty(soundPath) ? "<None>":soundPath)+"'";
		}
		public override string ToScript() {
			// Backslashes are doubled before quotes are escaped. Reversing the order would double
			// the backslash added before each quote. For example, C:\a.wav becomes
			// PlaySound("C:\\a.wav");.
			return "PlaySound(\""+soundPath.Replace("\\","\\\\").Replace("\"","\\\"")+"\");";
		}
		public override string ToScriptMQL() {
			return ToScript();
		}
	}
}
