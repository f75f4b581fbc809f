/*
 * A tenant's business unit: code, name, type, location, address and note. Each setter notifies
 * only on a real change. Clone copies the six properties onto a new instance, and Equals requires
 * equal base fields plus all six properties. Documents point to a unit through
 * Document.BusinessUnitId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Validation;
using Velvetro.Mercury.Enums;

namespace Velvetro.Mercury.Auxiliary.BusinessUnits
{
	/// <summary>
	/// Tenant business unit for organizing operations.
	/// </summary>
	public class BusinessUnit : PartitionedEntity<BusinessUnit>
	{
		#region Instance variables

		private string address;

		/// <summary>
		/// Starts as null, so a new unit fails the Required check until a non-empty code is set.
		/// </summary>
		private string code = null;

		private Guid locationId;

		private string name;

		private string note;

		private PredefinedBusinessUnitType typeId;

		#endregion Instance variables

		#region Properties

		/// <summary>
		/// Business unit code.
		/// </summary>
		///
		/// <value>Business unit code.</value>
		[Required(AllowEmptyStrings = false)]
		public string Code
		{
			get => code;
			set
			{
				if (code == value) return;
				code = value;
				OnPropertyChanged(nameof(Code));
			}
		}

		/// <summary>
		/// Business unit name.
		/// </summary>
		///
		/// <value>Business unit name.</value>
		public string Name
		{
			get => name;
			set
			{
				if (name == value) return;
				name = value;
				OnPropertyChanged(nameof(Name));
			}
		}

		/// <summary>
		/// The default is Guid.Empty until a location is assigned.
		/// </summary>
		[IsPositive]
		public Guid LocationId
		{
			get => locationId;
			set
			{
				if (locationId == value) return;
				locationId = value;
				OnPropertyChanged(nameof(LocationId));
			}
		}

		[IsPositive]
		public PredefinedBusinessUnitType TypeId
		{
			get => typeId;
			set
			{
				if (typeId == value) return;
				typeId = value;
				OnPropertyChanged(nameof(TypeId));
			}
		}

		/// <summary>
		/// Business unit note.
		/// </summary>
		///
		/// <value>Business unit note.</value>
		public string Note
		{
			get => note;
			set
			{
				if (note == value) return;
				note = value;
				OnPropertyChanged(nameof(Note));
			}
		}

		/// <summary>
		/// Address where Business unit works
		/// </summary>
		///
		/// <value>Business unit address.</value>
		public string Address
		{
			get => address;
			set
			{
				if (address == value) return;
				address = value;
				OnPropertyChanged(nameof(Address));
			}
		}
		#endregion Properties

		public override object Clone()
		{
			return new BusinessUnit
			{
				Address = Address,
				Code = Code,
				LocationId = LocationId,
				Name = Name,
				Note = Note,
				TypeId = TypeId
			}.Apply(this);
		}

		public override bool Equals(BusinessUnit other)
		{
			// Strings are compared ordinally, so a null and an empty Name, Note or Address make
			// two units unequal.
			return other != null && BaseEqual(other) && Address == other.Address && Code == other.Code &&
				   LocationId == other.LocationId && Name == other.Name &&
				   Note == other.Note && TypeId == other.TypeId;
		}
	}
}
