/*
 * Steps an avatar group back and forth with previous/next buttons, playing a transition animation
 * on its Animator for each step and dimming whichever button reaches an end. The shown position in
 * m_currentAvatarIndex starts at 0. Next from 0 plays Animation1 and from 1 plays Animation2, then
 * disables next. Previous from 2 plays Animation3 and from 1 plays Animation4, then disables
 * previous.
 */
using UnityEngine;
using UnityEngine.UI;
using GUIAnimator;
using FenraRix;

namespace Ricimi
{
	public class AvatarScene : MonoBehaviour {
		public GameObject prevAvatarButton;
		public GameObject nextAvatarButton;
        public GameObject avatarGroup;

		/// <summary>
		/// Upper bound for the index clamp in ShowNextAvatar. Only positions 0–2 have switch cases.
		/// </summary>
		private const int numAvatarIndexes = 6;
		private int m_currentAvatarIndex;
        private Animator m_animator;

		// Use this for initialization
		void Start () {
            m_animator = avatarGroup.GetComponent<Animator>();
		}

		public void ShowPreviousAvatar()
		{
			// The index is clamped at 0, so repeated presses at the first avatar stay at 0 and
			// only repeat case 0.
			m_currentAvatarIndex--;
			if (m_currentAvatarIndex < 0)
				m_currentAvatarIndex = 0;

			SetAvatarText (m_currentAvatarIndex + 1);

			switch (m_currentAvatarIndex)
			{
			case 0:
                // Checking the current state on layer 0 avoids restarting a transition that is
                // already playing.
                if (!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Animation4"))
                    m_animator.Play("Animation4");
                DisablePrevAvatarButton ();
				break;
			case 1:
                if (!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Animation3"))
                    m_animator.Play("Animation3");
                EnablePrevAvatarButton ();
				EnableNextAvatarButton ();
				break;
			}
		}

		public void ShowNextAvatar()
		{
			m_currentAvatarIndex++;
			// Any index with no case, such as 3 through 5, changes nothing visible.
			if (m_currentAvatarIndex == numAvatarIndexes)
				m_currentAvatarIndex = numAvatarIndexes - 1;

			SetAvatarText (m_currentAvatarIndex + 1);

			switch (m_currentAvatarIndex)
			{
			case 1:
                if (!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Animation1"))
                    m_animator.Play("Animation1");
                EnablePrevAvatarButton ();
				EnableNextAvatarButton ();
				break;
			case 2:
                if (!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Animation2"))
                    m_animator.Play("Animation2");
                DisableNextAvatarButton ();
				break;
			}
		}

		public void EnablePrevAvatarButton()
		{
			// Takes the first two Images found on the button and its children, so the button needs
			// at least two. The same indices are used in every enable/disable method.
			Image image = prevAvatarButton.GetComponentsInChildren<Image> () [1];
			Color color = image.color;
			color.a = 1.0f;
			image.color = color;

			image = prevAvatarButton.GetComponentsInChildren<Image> () [0];
			color = image.color;
			color.a = 1.0f;
			image.color = color;

			prevAvatarButton.GetComponent<AnimatedButton> ().interactable = true;
		}

		public void DisablePrevAvatarButton()
		{
			Image image = prevAvatarButton.GetComponentsInChildren<Image> () [1];
			Color color = image.color;
			// Disabled styling leaves image [1] faint at 40/255 (about 0.16) alpha and hides image
			// [0] fully.
			color.a = 40.0f/255.0f;
			image.color = color;

			image = prevAvatarButton.GetComponentsInChildren<Image> () [0];
			color = image.color;
			color.a = 0.0f;
			image.color = color;

			prevAvatarButton.GetComponent<AnimatedButton> ().interactable = false;
		}

		public void EnableNextAvatarButton()
		{
			Image image = nextAvatarButton.GetComponentsInChildren<Image> () [1];
			Color color = image.color;
			color.a = 1.0f;
			image.color = color;

			image = nextAvatarButton.GetComponentsInChildren<Image> () [0];
			color = image.color;
			color.a = 1.0f;
			image.color = color;

			nextAvatarButton.GetComponent<AnimatedButton> ().interactable = true;
		}

		public void DisableNextAvatarButton()
		{
			Image image = nextAvatarButton.GetComponentsInChildren<Image> () [1];
			Color color = image.color;
			color.a = 40.0f/255.0f;
			image.color = color;

			image = nextAvatarButton.GetComponentsInChildren<Image> () [0];
			color = image.color;
			color.a = 0.0f;
			image.color = color;

			nextAvatarButton.GetComponent<AnimatedButton> ().interactable = false;
		}

		private void SetAvatarText(int Avatar)
		{
		}
	}
}
