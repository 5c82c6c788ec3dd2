/*
 * Per-character accountant component that holds a numeric id, exposes the character's Schedule,
 * and hands recycling to its SwarmItem. Saving and loading go through one static
 * CharacterSerializer built for this type.
 */
namespace Game {
	using UnityEngine;
	using Common;
	using System.Xml;

	public class Accountant : AcademiaComponent, IRecyclable, IntIdentifiable {

		private static readonly CharacterSerializer SERIALIZER = new CharacterSerializer(typeof(Accountant));
		private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(Accountant));
		private int id;
		private Schedule schedule;
		private SwarmItem swarm;

		void Awake() {
			schedule = this.GetRequiredComponent<Schedule>();
			swarm = this.GetRequiredComponent<SwarmItem>();
		}

		/// <summary>
		/// Resetting sets the id back to -1, the same value given as the Persist default.
		/// </summary>
		public override void ResetStates()
		{
			base.ResetStates();
			id = -1;
		}

		public void Recycle() {
			swarm.Recycle();	
		}

		[Persist(-1)]
		public int Id {
			get {
				return id;
			}
			set {
				id = value;
			}
		}

		/// <summary>
		/// Shares the backing field with Id, so both properties always read and write the same
		/// value.
		/// </summary>
		public int IntId {
			get {
				return id;
			}
			set {
				id = value;
			}
		}

		public Schedule Schedule {
			get {
				return schedule;
			}
		}

		public override void Serialize(XmlWriter writer)
		{
			SERIALIZER.Serialize(writer, this);
		}

		public override void Deserialize(Common.Xml.SimpleXmlNode node)
		{
			SERIALIZER.Deserialize(node, this);
		}
	}
}
