// Stands in for the Spine runtime (Spine, Spine.Unity): a blank skeleton that records skin, attachments, colour, flip and the animation on each track.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Spine
{
	public class Event
	{
	}

	public class Animation
	{
		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}

		public string Name { get; private set; }
		public float Duration { get; private set; }
	}

	public class SkeletonData
	{
		// There is no art: every animation exists, each this long.
		private const float ANIMATION_DURATION = 1f;

		public Animation FindAnimation(string animationName)
		{
			return new Animation(animationName, ANIMATION_DURATION);
		}
	}

	public class TrackEntry
	{
		internal TrackEntry(Animation animation, bool loop)
		{
			Animation = animation;
			Loop = loop;
		}

		public Animation Animation { get; private set; }
		public bool Loop { get; private set; }
	}

	public class Skeleton
	{
		internal object m_pOwner;
		internal string m_strSkin;
		internal Dictionary<string, string> m_dAttachments = new Dictionary<string, string>();
		private SkeletonData m_pData = new SkeletonData();

		internal Skeleton(object owner)
		{
			m_pOwner = owner;
		}

		public SkeletonData Data
		{
			get { return m_pData; }
		}

		public float R { get; set; } = 1f;
		public float G { get; set; } = 1f;
		public float B { get; set; } = 1f;
		public float A { get; set; } = 1f;
		public bool FlipX { get; set; }

		public void SetSkin(string skinName)
		{
			m_strSkin = skinName;
		}

		// A null attachment empties the slot.
		public void SetAttachment(string slotName, string attachmentName)
		{
			if (attachmentName == null)
				m_dAttachments.Remove(slotName);
			else
				m_dAttachments[slotName] = attachmentName;
		}
	}

	// The animation on each track stays until replaced; without art no timeline raises Event.
	public class AnimationState
	{
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

#pragma warning disable 67
		public event TrackEntryEventDelegate Event;
#pragma warning restore 67

		internal object m_pOwner;
		internal SortedDictionary<int, TrackEntry> m_dTracks = new SortedDictionary<int, TrackEntry>();
		private SkeletonData m_pData;

		internal AnimationState(SkeletonData data, object owner)
		{
			m_pData = data;
			m_pOwner = owner;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry(m_pData.FindAnimation(animationName), loop);
			m_dTracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry entry;
			return m_dTracks.TryGetValue(trackIndex, out entry) ? entry : null;
		}

		public void ClearTrack(int trackIndex)
		{
			m_dTracks.Remove(trackIndex);
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonRenderer : MonoBehaviour
	{
		private Skeleton m_pSkeleton;

		// Made at once; a clone that still shares its original's skeleton gets a fresh one, as Spine rebuilds it per instance.
		public Skeleton Skeleton
		{
			get
			{
				if (m_pSkeleton == null || !ReferenceEquals(m_pSkeleton.m_pOwner, this))
					m_pSkeleton = new Skeleton(this);
				return m_pSkeleton;
			}
		}
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		public bool loop;

		private AnimationState m_pState;
		private string m_strAnimationName;

		// A fresh state starts the animation named on the component, as Spine does on load.
		public AnimationState state
		{
			get
			{
				if (m_pState == null || !ReferenceEquals(m_pState.m_pOwner, this))
				{
					m_pState = new AnimationState(Skeleton.Data, this);
					if (!string.IsNullOrEmpty(m_strAnimationName))
						m_pState.SetAnimation(0, m_strAnimationName, loop);
				}
				return m_pState;
			}
		}

		public AnimationState AnimationState
		{
			get { return state; }
		}

		// Track 0; the same name with the same loop setting does not restart it.
		public string AnimationName
		{
			get
			{
				TrackEntry entry = state.GetCurrent(0);
				return entry == null ? null : entry.Animation.Name;
			}
			set
			{
				if (m_strAnimationName == value)
				{
					TrackEntry entry = state.GetCurrent(0);
					if (entry != null && entry.Loop == loop)
						return;
				}
				m_strAnimationName = value;
				if (string.IsNullOrEmpty(value))
					state.ClearTrack(0);
				else
					state.SetAnimation(0, value, loop);
			}
		}

		protected internal override string DescribeForScreen()
		{
			StringBuilder sb = new StringBuilder("skin ").Append(Skeleton.m_strSkin ?? "default");
			foreach (KeyValuePair<int, TrackEntry> track in state.m_dTracks)
				sb.Append(track.Key == 0 ? ", " : ", " + track.Key + ":").Append(track.Value.Animation.Name);
			return sb.ToString();
		}
	}
}
