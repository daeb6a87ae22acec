/*
 * Supplies the classifiers scored for every team, whatever its army: king advancement, stones held
 * and midline protection.
 */
using System.Collections.Generic;
using WeltaVan;

namespace Chess2.AI.Classifiers {
	public static class Common {
		public static ICollection<Classifier> Get(Game game, Color team){
			return new List<Classifier>{
				new KingForwardness(team),
				new Stones(team),
				new MidlineProtection(team)
			};
		}
	}
}
