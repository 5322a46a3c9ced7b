namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Specifies how the source range is chosen while a sweep runs.
	/// </summary>
	/// <remarks>
	/// The instrument knows three modes: <see cref="Best"/> (one fixed range, the best for every point of the
	/// sweep), <see cref="Auto"/> (the range follows each point) and <see cref="Fixed"/> (the range in effect
	/// when the sweep starts). The other members are further names for these three.
	/// </remarks>
	public enum SweepRangingModes
	{
		/// <summary>
		/// One fixed range, the best one for all the points of the sweep.
		/// </summary>
		Best = 0,
		/// <summary>
		/// The range is chosen anew for every point of the sweep.
		/// </summary>
		Auto = 1,
		/// <summary>
		/// The range in effect when the sweep starts is kept.
		/// </summary>
		Fixed = 2,
		/// <summary>
		/// Same as <see cref="Best"/>: the best range, fixed for the whole sweep.
		/// </summary>
		BestFixed = Best,
		/// <summary>
		/// Same as <see cref="Best"/>: the fixed range is the one automatic ranging would pick for the largest point.
		/// </summary>
		BestFixedAutoled = Best,
		/// <summary>
		/// Same as <see cref="Best"/>: a single range for all the points of a list.
		/// </summary>
		Single = Best,
		/// <summary>
		/// Same as <see cref="Auto"/>.
		/// </summary>
		AutoOnly = Auto,
		/// <summary>
		/// Same as <see cref="Auto"/>: the range steps with the points, as a logarithmic sweep needs.
		/// </summary>
		Staircase = Auto,
		/// <summary>
		/// Same as <see cref="Auto"/>: normal automatic ranging.
		/// </summary>
		Normal = Auto,
		/// <summary>
		/// Same as <see cref="Fixed"/>: the range is locked for the whole sweep.
		/// </summary>
		Lock = Fixed,
	}
}
