/*
 * Serializable description of one tutorial state: its id, an integer id, the name of the signal
 * that advances past it and the class data for its actions. Equality, hashing and the == and !=
 * operators all compare by id only. Two separate instances with the same id are therefore equal
 * and hash alike.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class TutorialStateData : IDataPoolItem, Identifiable, IntIdentifiable, IDuplicable<TutorialStateData>,
		IEquatable<TutorialStateData>
	{
		[SerializeField] 
		private string id = null;

		[SerializeField]
		private int intId = 0;
		
		[SerializeField]
		private string transitionSignal = null;
		
		[SerializeField]
		private List<ClassData> actions = new List<ClassData>();
		
		public string Id { get => id; set => id = value; }

		[Hidden]
		public int IntId { get => intId; set => intId = value; }
		
		public string TransitionSignal { get => transitionSignal; set => transitionSignal = value; }
		
		public List<ClassData> Actions => actions;

		public TutorialStateData Duplicate()
		{
			return null;
		}

		public bool Equals(TutorialStateData other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			return ReferenceEquals(this, other) || string.Equals(id, other.id);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}
			// Requires the exact runtime type, so a subclass instance with the same id is not
			// equal.
			return ReferenceEquals(this, obj) || obj.GetType() == GetType() && Equals((TutorialStateData) obj);
		}

		public override int GetHashCode()
		{
			return id == null ? 0 : id.GetHashCode();
		}

		public static bool operator ==(TutorialStateData left, TutorialStateData right)
		{
			// The static object.Equals handles null on either side before it calls the overridden
			// Equals.
			return Equals(left, right);
		}

		public static bool operator !=(TutorialStateData left, TutorialStateData right)
		{
			return !Equals(left, right);
		}
	}
}
