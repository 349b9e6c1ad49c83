/*
 * Keeps a project database in a folder tree and serves it through both the FDT 1.x adapter and the
 * callback adapter. One Record class stands for a project, a DTM or a topology node, each a folder
 * with data files and an optional lock file. Table and InstanceData number their entries as
 * subfolders 0, 1, 2 and so on. Apart from the store's kind, every call reads or writes the files
 * at that moment.
 */
using System;
using System.IO;
using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Runtime.Persistence
{
	public enum ProjectStoreKind
	{
		Fdt1,
		Callback
	}

	/// <summary>
	/// The frame's project database in a folder: a folder per project, per DTM, per topology node and per
	/// instance data record, each datum a file. Tables number their records in the order they were added.
	/// In the FDT 1.x view a DTM's data is its first instance data record.
	/// </summary>
	public sealed class ProjectStore : IDBAdapter, IDBAdapter2
	{
		private const string KindFile = "store.kind";

		private readonly string folder;

		public ProjectStore(string folder, ProjectStoreKind kind)
		{
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, KindFile), kind.ToString());
			this.folder = folder;
			Kind = kind;
		}

		private ProjectStore(string folder)
		{
			this.folder = folder;
			// Reading fails if the kind file is missing, and Enum.Parse throws on text that is
			// neither a member name nor a number.
			Kind = (ProjectStoreKind)Enum.Parse(typeof(ProjectStoreKind), File.ReadAllText(Path.Combine(folder, KindFile)));
		}

		public ProjectStoreKind Kind { get; }

		public static ProjectStore Open(string folder)
		{
			return new ProjectStore(folder);
		}

		/// <summary>
		/// User and mode are not used here. Opening neither checks nor takes a lock; it only
		/// reports the current lock owner through lockOwner.
		/// </summary>
		IProjectRecord IDBAdapter.GetProjectRecord(string projectId, UserInformation user, DataAccessModeEnum mode, out string lockOwner)
		{
			return OpenProject(projectId, out lockOwner);
		}

		IProjectRecord2 IDBAdapter2.GetProjectRecord(string projectId, UserInformation user, DataAccessModeEnum mode, out string lockOwner)
		{
			return OpenProject(projectId, out lockOwner);
		}

		public IProjectRecord2 CreateNewProjectRecord(string projectId, UserInformation user)
		{
			string path = Path.Combine(folder, projectId);
			if (Directory.Exists(path))
			{
				throw new InvalidOperationException("Project '" + projectId + "' exists already.");
			}
			Directory.CreateDirectory(path);
			return new Record(path, projectId);
		}

		private Record OpenProject(string projectId, out string lockOwner)
		{
			string path = Path.Combine(folder, projectId);
			if (!Directory.Exists(path))
			{
				throw new ArgumentException("No project '" + projectId + "' in " + folder, "projectId");
			}
			var record = new Record(path, projectId);
			lockOwner = record.LockOwner;
			return record;
		}

		private static byte[] ReadFile(string path)
		{
			// A missing file reads as null rather than throwing. That null is what LoadDTMData and
			// the load methods hand on for data that was never saved.
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		private static void WriteFile(string path, byte[] data)
		{
			File.WriteAllBytes(path, data);
		}

		/// <summary>
		/// Serves as project, DTM and topology node record at once. The three id properties return
		/// the same Id, and the folder decides which role the record plays.
		/// </summary>
		private sealed class Record : IProjectRecord, IProjectRecord2, IDTMRecord, IDTMRecord2, ITopologyNodeRecord, ITopologyNodeRecord2
		{
			private readonly string path;
			private bool locked;

			public Record(string path, string id)
			{
				this.path = path;
				Id = id;
			}

			public string Id { get; }

			public string ProjectID
			{
				get { return Id; }
			}

			public string DTMID
			{
				get { return Id; }
			}

			public string NodeID
			{
				get { return Id; }
			}

			public string LockOwner
			{
				get { return File.Exists(LockFile) ? File.ReadAllText(LockFile) : null; }
			}

			private string LockFile
			{
				get { return Path.Combine(path, "lock"); }
			}

			public IDTMTable2 DTMTable
			{
				get { return new Table(Path.Combine(path, "dtm")); }
			}

			public ITopologyTable2 TopologyTable
			{
				get { return new Table(Path.Combine(path, "node")); }
			}

			IDTMTable IProjectRecord.DTMTable
			{
				get { return new Table(Path.Combine(path, "dtm")); }
			}

			ITopologyTable IProjectRecord.TopologyTable
			{
				get { return new Table(Path.Combine(path, "node")); }
			}

			public IInstanceData InstanceData
			{
				get { return new InstanceData(Path.Combine(path, "instance")); }
			}

			public void Lock(UserInformation user, out string lockOwner)
			{
				lockOwner = LockOwner;
				// A lock held under the same user name is taken again without error and the file
				// is rewritten. Only a different owner throws.
				if (lockOwner != null && lockOwner != user.UserName)
				{
					throw new InvalidOperationException("'" + Id + "' is locked by " + lockOwner + ".");
				}
				File.WriteAllText(LockFile, user.UserName);
				locked = true;
			}

			public void Unlock()
			{
				File.Delete(LockFile);
				locked = false;
			}

			public void Dispose()
			{
				// Releases only a lock this instance took, so disposing a record that was merely
				// opened leaves the lock file alone.
				if (locked)
				{
					Unlock();
				}
			}

			public byte[] LoadEngineeringData()
			{
				return ReadFile(Path.Combine(path, "engineering.bin"));
			}

			public void SaveEngineeringData(byte[] data)
			{
				WriteFile(Path.Combine(path, "engineering.bin"), data);
			}

			public byte[] LoadCustomAttributes()
			{
				return ReadFile(Path.Combine(path, "custom.bin"));
			}

			public void SaveCustomAttributes(byte[] customAttributes)
			{
				WriteFile(Path.Combine(path, "custom.bin"), customAttributes);
			}

			/// <summary>
			/// The id argument is not used: the record reads from its own folder, which FDT 1.x
			/// callers reach by index.
			/// </summary>
			public byte[] LoadEngineeringData(string id)
			{
				return LoadEngineeringData();
			}

			public byte[] LoadCustomAttributes(string id)
			{
				return LoadCustomAttributes();
			}

			public byte[] LoadDTMData(string dtmId)
			{
				IInstanceData data = InstanceData;
				// The FDT 1.x view of DTM data is the data of instance record 0. With no records
				// it returns null.
				return data.Count() > 0 ? data[0].ReadData() : null;
			}
		}

		private sealed class Table : IDTMTable, IDTMTable2, ITopologyTable, ITopologyTable2
		{
			private readonly string path;

			public Table(string path)
			{
				this.path = path;
			}

			public int Count()
			{
				return Directory.Exists(path) ? Directory.GetDirectories(path).Length : 0;
			}

			private Record Get(int index)
			{
				string recordPath = Path.Combine(path, index.ToString());
				// The folder name is the index and its id file holds the record's id. An index
				// with no folder makes ReadAllText throw.
				return new Record(recordPath, File.ReadAllText(Path.Combine(recordPath, "id")));
			}

			private Record Add(string id)
			{
				// The next index is the current count: with folders 0 and 1 present, a new record
				// goes into folder 2. This holds only while the folders stay numbered without
				// gaps.
				string recordPath = Path.Combine(path, Count().ToString());
				Directory.CreateDirectory(recordPath);
				File.WriteAllText(Path.Combine(recordPath, "id"), id);
				return new Record(recordPath, id);
			}

			IDTMRecord IDTMTable.this[int index]
			{
				get { return Get(index); }
			}

			IDTMRecord2 IDTMTable2.this[int index]
			{
				get { return Get(index); }
			}

			ITopologyNodeRecord ITopologyTable.this[int index]
			{
				get { return Get(index); }
			}

			ITopologyNodeRecord2 ITopologyTable2.this[int index]
			{
				get { return Get(index); }
			}

			IDTMRecord2 IDTMTable2.Add(string dtmId)
			{
				return Add(dtmId);
			}

			ITopologyNodeRecord2 ITopologyTable2.Add(string nodeId)
			{
				return Add(nodeId);
			}
		}

		private sealed class InstanceData : IInstanceData
		{
			private readonly string path;

			public InstanceData(string path)
			{
				this.path = path;
			}

			public string FormatId
			{
				get { return File.Exists(Path.Combine(path, "format")) ? File.ReadAllText(Path.Combine(path, "format")) : null; }
				set
				{
					Directory.CreateDirectory(path);
					// A null FormatId is written as an empty file, so it reads back as an empty
					// string. Null comes back only when the format was never set.
					File.WriteAllText(Path.Combine(path, "format"), value ?? string.Empty);
				}
			}

			public IInstanceDataRecord this[int index]
			{
				get { return new InstanceDataRecord(Path.Combine(path, index.ToString())); }
			}

			public int Count()
			{
				// Counts subfolders only, so the format and lock files kept in this folder do not
				// shift the record numbering.
				return Directory.Exists(path) ? Directory.GetDirectories(path).Length : 0;
			}

			public IInstanceDataRecord AddRecord(string key)
			{
				string recordPath = Path.Combine(path, Count().ToString());
				Directory.CreateDirectory(recordPath);
				File.WriteAllText(Path.Combine(recordPath, "key"), key);
				return new InstanceDataRecord(recordPath);
			}

			public void Lock(UserInformation user, out string lockOwner)
			{
				Directory.CreateDirectory(path);
				// Reuses Record's lock rules on the instance folder, so the lock file sits beside
				// the records. Unlock below deletes that same file.
				new Record(path, "instance data").Lock(user, out lockOwner);
			}

			public void Unlock()
			{
				File.Delete(Path.Combine(path, "lock"));
			}
		}

		private sealed class InstanceDataRecord : IInstanceDataRecord
		{
			private readonly string path;

			public InstanceDataRecord(string path)
			{
				this.path = path;
			}

			public string Key
			{
				// Throws if the record's folder or key file does not exist, as happens for an
				// index at or past Count().
				get { return File.ReadAllText(Path.Combine(path, "key")); }
			}

			public string Descriptor
			{
				get { return File.Exists(Path.Combine(path, "descriptor")) ? File.ReadAllText(Path.Combine(path, "descriptor")) : null; }
				set { File.WriteAllText(Path.Combine(path, "descriptor"), value ?? string.Empty); }
			}

			public byte[] ReadData()
			{
				return ReadFile(Path.Combine(path, "data.bin"));
			}

			public void WriteData(byte[] data)
			{
				WriteFile(Path.Combine(path, "data.bin"), data);
			}
		}
	}
}
