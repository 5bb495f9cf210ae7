// Stand-in for Qarth's guide: the steps of a guide come from the game's guide table (TDGuide);
// each step opens GuideWordsPanel with [step, text key, text node, offset, hand start, hand end];
// a click on the hand-end node's button moves on; after the last step the guide is finished,
// kept in PlayerPrefs, and the panel closed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Qarth
{
	public class UINodeFinder
	{
		private readonly string m_Path;

		public UINodeFinder(string path)
		{
			m_Path = path;
		}

		/// <summary>
		/// The node at the path of names from a panel under the UI root.
		/// </summary>
		public Transform FindNode(bool includeInactive)
		{
			Transform node = TMonoSingleton<UIMgr>.S.uiRoot.panelRoot;
			foreach (var name in m_Path.Split('/'))
			{
				node = node == null ? null : node.Find(name);
			}
			return node != null && (includeInactive || node.gameObject.activeInHierarchy) ? node : null;
		}
	}

	public class GuideMgr : TMonoSingleton<GuideMgr>
	{
		private const string GUIDE_PANEL = "GuideWordsPanel";

		private class Step
		{
			public int id;
			public int guideId;
			public string textKey;
			public string textNode;
			public string offset;
			public string handStart;
			public string handEnd;
		}

		public bool IsGuideFinish(int guideId)
		{
			return PlayerPrefs.GetInt("guide_" + guideId, 0) == 1;
		}

		public void StartGuide(int guideId)
		{
			var steps = TableReader.Read<Step>("TDGuide").Where(s => s.guideId == guideId).OrderBy(s => s.id).ToList();
			ShowStep(guideId, steps, 0);
		}

		private void ShowStep(int guideId, List<Step> steps, int index)
		{
			if (index >= steps.Count)
			{
				PlayerPrefs.SetInt("guide_" + guideId, 1);
				PlayerPrefs.Save();
				TMonoSingleton<UIMgr>.S.ClosePanel(GUIDE_PANEL);
				return;
			}
			var step = steps[index];
			var handEnd = new UINodeFinder(step.handEnd);
			TMonoSingleton<UIMgr>.S.OpenPanel(GUIDE_PANEL, new object[] { index, step.textKey, new UINodeFinder(step.textNode), step.offset, new UINodeFinder(step.handStart), handEnd });
			var button = handEnd.FindNode(true).GetComponent<Button>();
			UnityEngine.Events.UnityAction next = null;
			next = () =>
			{
				button.onClick.RemoveListener(next);
				ShowStep(guideId, steps, index + 1);
			};
			button.onClick.AddListener(next);
		}
	}
}
