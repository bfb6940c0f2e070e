/*
 * Keeps named classification ranges (Name, Min, Max and a colour int from the Argb attribute) plus
 * a show flag, loaded from and saved to XML attributes. SetupData and isshowen hold the applied
 * state, and SetupDataClone and isshowenClone hold a working copy. Both constructor branches end
 * with CloneData, so the working copy starts equal to the applied data. ApplyData(true) commits
 * the working copy and ApplyData(false) resets it. SaveDataXML commits, writes, then raises
 * Notify.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALNERO.Common.XmlTools;

namespace ZALNERO.AUD.SettingsData
{
	public class ClassificationSetup
	{
		private bool isshowen;
		private bool isshowenClone;
		private bool overwrite;
		public List<ClassificationSetupItem> SetupData = new List<ClassificationSetupItem>();
		public List<ClassificationSetupItem> SetupDataClone = new List<ClassificationSetupItem>();
		
		public bool IsShowen
		{
			// When isshowen and overwrite differ, overwrite wins, so the getter always returns
			// overwrite. SaveDataXML applies and writes the working copy's IsShowenClone.
			get { return isshowen != overwrite ? overwrite : isshowen; }
			set { isshowen = value; }
		}

		public bool IsShowenClone
		{
			get { return isshowenClone; }
			set { isshowenClone = value; }
		}

		public bool Overwrite
		{
			get { return overwrite; }
			set { overwrite = value; }
		}

		public ClassificationSetup(XmlElement parent)
		{
			if (parent != null)
			{
				// The backing field and overwrite both take the Show attribute. It must be text
				// Convert.ToBoolean accepts, "True" or "False" in any case; otherwise a
				// FormatException ends construction.
				IsShowen = overwrite = Convert.ToBoolean(parent.GetAttribute("Show"));
				SetupData.Clear();
				var nodes = parent.ChildNodes;

				for (var n = 0; n < nodes.Count; n++)
				{
					var attrs = nodes[n].Attributes;
					// Every child node must carry Name, Max, Min and Argb attributes, the last
					// three holding integers. Items keep document order.
					SetupData.Add(new ClassificationSetupItem(attrs["Name"].Value, Convert.ToInt32(attrs["Max"].Value), Convert.ToInt32(attrs["Min"].Value.ToString()), Convert.ToInt32(attrs["Argb"].Value)));
				}
				CloneData();
			}
			else
			{
				// With no XML the seven default ranges are used, and the show flags and overwrite
				// stay false.
				LoadDefaultValues();
				CloneData();
			}
		}

		public void LoadDefaultValues()
		{
			SetupDataClone.Clear();

			// The ranges are contiguous: each Max is the next item's Min, e.g. Normal runs from
			// -10 to 15, then Slight from 15 to 25.
			SetupDataClone.Add(new ClassificationSetupItem("Normal", 15, -10, -4793375));
			SetupDataClone.Add(new ClassificationSetupItem("Slight", 25, 15, -6040350));
			SetupDataClone.Add(new ClassificationSetupItem("Mild", 40, 25, -6309684));
			SetupDataClone.Add(new ClassificationSetupItem("Moderate", 55, 40, -8416607));
			SetupDataClone.Add(new ClassificationSetupItem("Moderately severe", 70, 55, -9931648));
			SetupDataClone.Add(new ClassificationSetupItem("Severe", 90, 70, -10524812));
			SetupDataClone.Add(new ClassificationSetupItem("Profound", 120, 90, -12037798));
			// The new list holds the same item objects as SetupDataClone. The constructor's
			// following CloneData call gives the working copy its own items.
			SetupData = new List<ClassificationSetupItem>(SetupDataClone);
		}

		public delegate void NotifyDataChanged();

		public event NotifyDataChanged Notify;

		public void SaveDataXML(XmlElement parent)
		{
			// Runs before the XML is written, so the items and the Show value saved hold the edits
			// waiting in the working copy.
			ApplyData(true);

			var element = XmlHelper.AddElement(parent, "ClassificationsAreas");
			element.SetAttribute("Show", isshowen.ToString());
			
			foreach (var item in SetupData)
			{
				var subitem = XmlHelper.AddElement(element, "ClassificationsValue");
				subitem.SetAttribute("Argb", item.Color.ToString());
				subitem.SetAttribute("Max", item.Max.ToString());
				subitem.SetAttribute("Min", item.Min.ToString());
				subitem.SetAttribute("Name", item.Name);
			}

			if (Notify != null)
				Notify();
		}

		/// <summary>
		/// true copies the working copy into the applied data. false discards working-copy changes
		/// by copying the applied data back over them.
		/// </summary>
		public void ApplyData(bool ok)
		{
			if (ok)
				DataFromClone();
			else
				CloneData();
		}

		private void CloneData()
		{
			SetupDataClone.Clear();

			isshowenClone = isshowen;
			for (var n = 0; n < SetupData.Count; n++)
			{
				// New item objects are made, so a later change to a working-copy item doesn't
				// reach SetupData until ApplyData(true).
				SetupDataClone.Add(new ClassificationSetupItem(SetupData[n].Name, SetupData[n].Max, SetupData[n].Min, SetupData[n].Color));
			}
		}

		private void DataFromClone()
		{
			SetupData.Clear();

			isshowen = isshowenClone;
			for (int n = 0; n < SetupDataClone.Count; n++)
			{
				SetupData.Add(new ClassificationSetupItem(SetupDataClone[n].Name, SetupDataClone[n].Max, SetupDataClone[n].Min, SetupDataClone[n].Color));
			}
		}
	}

	public class ClassificationSetupItem
	{
		public int Max, Min, Color;
		public string Name = "";
		public ClassificationSetupItem(string Name, int MaxValue, int MinValue, int Color)
		{
			this.Name = Name;
			Max = MaxValue;
			Min = MinValue;
			this.Color = Color;
		}
	}
}
