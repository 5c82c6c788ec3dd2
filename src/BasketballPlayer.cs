/*
 * Holds one student's state in a basketball match as four flags (registered, drafted, ready and
 * started playing). Each flag is set only by its Mark method, and Reset clears all of them
 * together; ResetStates also calls Reset. The GOAP condition resolvers read the flags through the
 * getters. Student, Health, satisfaction and TaskDoer are looked up once in Awake and reused, so
 * any member that touches them needs Awake to have run.
 */
using Common;
using UnityEngine;

namespace Game
{
	public class BasketballPlayer : AcademiaComponent
	{
		[SerializeField]
		private bool registered;
		private bool drafted;
		private bool isReady;
		private bool startPlaying;
		private Student student;
		private Health health;
		private SatisfactionComponentDataWrapper satisfaction;
		private TaskDoer taskDoer;
		private Transform selfTransform;
		[SerializeField]
		private byte teamId;
		private void Awake()
		{
			student = this.GetRequiredComponent<Student>();
			health = this.GetRequiredComponent<Health>();
			satisfaction = this.GetRequiredComponent<SatisfactionComponentDataWrapper>();
			taskDoer = this.GetRequiredComponent<TaskDoer>();
			selfTransform = base.transform;
		}

		public override void ResetStates()
		{
			Reset();
		}

		public bool Registered
		{
			get
			{
				return registered;
			}
		}
		public bool Drafted
		{
			get
			{
				return drafted;
			}
		}
		public bool IsReady
		{
			get
			{
				return isReady;
			}
		}
		public void MarkAsDrafted()
		{
			drafted = true;
		}
		public void MarkAsRegistered()
		{
			registered = true;
		}
		public void MarkAsReady()
		{
			isReady = true;
		}
		public void Replan()
		{
			student.Replan();
		}
		/// <summary>
		/// Besides clearing the flags, this stops the hand animation, makes the student plan again
		/// and drops anything carried, so a player leaving a match keeps no ball.
		/// </summary>
		public void Reset()
		{
			registered = false;
			drafted = false;
			isReady = false;
			startPlaying = false;
			student.Character.StopHandsAnimation();
			student.Replan();
			taskDoer.UnmarkAsCarrying();
		}
		public Vector3 WorldPosition
		{
			get
			{
				return student.Character.WorldPosition;
			}
		}
		/// <summary>
		/// Unlike the team handler's zone check, this looks only at sickness and whether the
		/// student will drop out.
		/// </summary>
		public bool CanPlay
		{
			get
			{
				return !health.IsSick && !satisfaction.WillDropOut;
			}
		}
		public byte TeamId
		{
			get
			{
				return teamId;
			}
			set
			{
				teamId = value;
				Assertion.Assert(teamId != BasketballTeamStaticData.NULL.id);
			}
		}
		public bool StartPlaying
		{
			get
			{
				return startPlaying;
			}
		}
		public Transform SelfTransform
		{
			get
			{
				return selfTransform;
			}
		}
		public TaskDoer TaskDoer
		{
			get
			{
				return taskDoer;
			}
		}
		public void MarkStartPlaying()
		{
			startPlaying = true;
		}
		public Character Character
		{
			get
			{
				return student.Character;
			}
		}
	}
}
