/*
 * Holds the shared sweep scales: one linear series and one base-10 logarithmic series. They are
 * gathered into Set, which holds both, and into the single-member LinearSet and LogSet. FindInSet
 * looks a scale up in Set by its ToString text.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class SweepScale
	{
		public static readonly Series   Linear     ;
		public static readonly Series   Log10      ;
		public static readonly SeriesSet Set        ;
		public static readonly SeriesSet LinearSet  ;
		public static readonly SeriesSet LogSet     ;

		static SweepScale()
		{
			// Linear and Log10 are assigned inside the array initializer, so Set, LinearSet and
			// LogSet all share the same two instances.
			Set = new SeriesSet(new Series[]{
				Linear  = new LinearSeries(),
				Log10   = new Decadal10Series()
			});

			LinearSet = new SeriesSet(new Series[]{ Linear });
			LogSet    = new SeriesSet(new Series[]{ Log10 });
		}

		public static Series FindInSet(string value)
		{
			// This is an exact, case-sensitive match on each series' ToString result, tried in Set
			// order. Null is returned when nothing matches.
			for(int i = 0; i < Set.Count; i++){
				if(Set[i].ToString() == value){
					return Set[i];
				}
			}
			return null;
		}
	}
}
