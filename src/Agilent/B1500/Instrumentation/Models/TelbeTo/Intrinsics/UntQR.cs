using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The description of one module slot of the control unit: "frame,model,revision", e.g. "0,B2902A,1".
	/// A configuration is a list of such entries, one per slot, grouped by frame.
	/// </summary>
	public class UntQR
	{
		private readonly string frame;
		private readonly string model;
		private readonly string revision;

		private UntQR(string frame, string model, string revision)
		{
			this.frame = frame;
			this.model = model;
			this.revision = revision;
		}

		/// <summary>
		/// Gets the zero-based frame index, as text.
		/// </summary>
		public string Frame
		{
			get
			{
				return this.frame;
			}
		}

		/// <summary>
		/// Gets the model of the module, e.g. B2902A.
		/// </summary>
		public string Model
		{
			get
			{
				return this.model;
			}
		}

		/// <summary>
		/// Gets the revision of the module.
		/// </summary>
		public string Revision
		{
			get
			{
				return this.revision;
			}
		}

		/// <summary>
		/// Parses slot entries.
		/// </summary>
		/// <param name="responses">One "frame,model,revision" entry per slot.</param>
		/// <returns>The parsed entries, in the given order.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="responses"/> or one of its entries is null.</exception>
		/// <exception cref="FormatException">An entry does not have three fields.</exception>
		public static UntQR[] Parse(string[] responses)
		{
			if (responses == null)
			{
				throw new ArgumentNullException("responses");
			}
			UntQR[] result = new UntQR[responses.Length];
			for (int i = 0; i < responses.Length; i++)
			{
				if (responses[i] == null)
				{
					throw new ArgumentNullException("responses");
				}
				string[] fields = responses[i].Split(',');
				if (fields.Length != 3)
				{
					throw new FormatException("Not a slot entry: " + responses[i]);
				}
				result[i] = new UntQR(fields[0].Trim(), fields[1].Trim(), fields[2].Trim());
			}
			return result;
		}

		/// <summary>
		/// Composes slot entries back into their text form; the reverse of <see cref="Parse"/>.
		/// </summary>
		/// <param name="entries">The entries.</param>
		/// <returns>One "frame,model,revision" text per entry.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="entries"/> is null.</exception>
		public static string[] ComposeResponse(UntQR[] entries)
		{
			if (entries == null)
			{
				throw new ArgumentNullException("entries");
			}
			string[] result = new string[entries.Length];
			for (int i = 0; i < entries.Length; i++)
			{
				result[i] = entries[i].frame + "," + entries[i].model + "," + entries[i].revision;
			}
			return result;
		}
	}
}
