/*
 * Defines the two project database contracts. IDBAdapter hands out read-only records, and each of
 * their loads is passed an id. IDBAdapter2 records load and save their own data and can be locked,
 * and their tables can add records. Its DTM records also carry instance data, which has a lock of
 * its own. UserInformation names the user given to record access and locks.
 */
using System;

namespace MelmeNix.Runtime
{
	/// <summary>
	/// The frame a runtime part works for.
	/// </summary>
	public interface IRuntimeFrame
	{
	}

	public interface IRuntimeFrameFdt1 : IRuntimeFrame
	{
		IRuntimeFactoryFdt1 RuntimeFactoryFdt1 { get; }
	}

	/// <summary>
	/// The user on whose behalf records are read, locked and written.
	/// </summary>
	public class UserInformation
	{
		/// <summary>
		/// The name is taken from Environment.UserName once, here. The property has no setter, so
		/// the object keeps that name for its lifetime.
		/// </summary>
		public UserInformation()
		{
			UserName = Environment.UserName;
		}

		public string UserName { get; }
	}

	public enum DataAccessModeEnum
	{
		Read,
		Modify
	}

	public interface ILockableRecord
	{
		/// <summary>
		/// lockOwner reports who holds the record. ProjectStore's Record, for one, throws if that
		/// holder is another user.
		/// </summary>
		void Lock(UserInformation user, out string lockOwner);

		void Unlock();
	}
}

namespace MelmeNix.Runtime.BackwardCompatible.DbAdapter2x
{
	/// <summary>
	/// A project database of FDT 1.x/2.x times: every load names the record it reads.
	/// </summary>
	public interface IDBAdapter
	{
		IProjectRecord GetProjectRecord(string projectId, UserInformation user, DataAccessModeEnum mode, out string lockOwner);
	}

	public interface IProjectRecord : IDisposable
	{
		string ProjectID { get; }

		IDTMTable DTMTable { get; }

		ITopologyTable TopologyTable { get; }

		byte[] LoadCustomAttributes(string projectId);

		byte[] LoadEngineeringData(string projectId);
	}

	public interface IDTMTable
	{
		/// <summary>
		/// Valid indexes run from 0 to Count() - 1. Count is a method, not a property, on every
		/// table here.
		/// </summary>
		IDTMRecord this[int index] { get; }

		int Count();
	}

	public interface IDTMRecord
	{
		string DTMID { get; }

		byte[] LoadEngineeringData(string dtmId);

		byte[] LoadDTMData(string dtmId);

		byte[] LoadCustomAttributes(string dtmId);
	}

	public interface ITopologyTable
	{
		ITopologyNodeRecord this[int index] { get; }

		int Count();
	}

	public interface ITopologyNodeRecord
	{
		string NodeID { get; }

		byte[] LoadEngineeringData(string nodeId);

		byte[] LoadCustomAttributes(string nodeId);
	}
}

namespace MelmeNix.Runtime.Callbacks
{
	/// <summary>
	/// A project database whose records load and save their own data.
	/// </summary>
	public interface IDBAdapter2
	{
		IProjectRecord2 GetProjectRecord(string projectId, UserInformation user, DataAccessModeEnum mode, out string lockOwner);

		IProjectRecord2 CreateNewProjectRecord(string projectId, UserInformation user);
	}

	public interface IEngineeringRecord2 : ILockableRecord
	{
		byte[] LoadEngineeringData();

		void SaveEngineeringData(byte[] data);

		byte[] LoadCustomAttributes();

		void SaveCustomAttributes(byte[] customAttributes);
	}

	public interface IProjectRecord2 : IEngineeringRecord2, IDisposable
	{
		string ProjectID { get; }

		IDTMTable2 DTMTable { get; }

		ITopologyTable2 TopologyTable { get; }
	}

	public interface IDTMTable2
	{
		IDTMRecord2 this[int index] { get; }

		int Count();

		/// <summary>
		/// Add creates a record for the given id and returns it, so the caller can save its data at
		/// once.
		/// </summary>
		IDTMRecord2 Add(string dtmId);
	}

	public interface IDTMRecord2 : IEngineeringRecord2
	{
		string DTMID { get; }

		IInstanceData InstanceData { get; }
	}

	public interface ITopologyTable2
	{
		ITopologyNodeRecord2 this[int index] { get; }

		int Count();

		ITopologyNodeRecord2 Add(string nodeId);
	}

	public interface ITopologyNodeRecord2 : IEngineeringRecord2
	{
		string NodeID { get; }
	}

	public interface IInstanceData : ILockableRecord
	{
		string FormatId { get; set; }

		IInstanceDataRecord this[int index] { get; }

		int Count();

		/// <summary>
		/// AddRecord appends a record under the given key. In ProjectStore it lands at index
		/// Count(), so records keep the order in which they were added.
		/// </summary>
		IInstanceDataRecord AddRecord(string key);
	}

	public interface IInstanceDataRecord
	{
		string Key { get; }

		string Descriptor { get; set; }

		byte[] ReadData();

		void WriteData(byte[] data);
	}
}
