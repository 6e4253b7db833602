using System.Linq;
using Xunit;
using Xunit.Abstractions;
using static TestGame;
public class JobsDebug
{
	ITestOutputHelper o; public JobsDebug(ITestOutputHelper o) { this.o = o; }
	[Theory]
	[InlineData(3)] [InlineData(5)] [InlineData(7)]
	public void Dbg(int lev)
	{
		for (int seed = 1; seed < 6; seed++) {
			Start(seed); for (int n = 1; n < lev; n++) Data.SetScorePref(n, 5000); Run("tap b_play"); Until(() => Phase(Phases.WaitUser) && Scene == "Menu", 5); Until(() => false, 0.5f);
			Play(lev);
			string line = seed + ":";
			for (int i = 0; i < 25 && Phase(Phases.WaitUser); i++) {
				var sw = Swaps().Where(x => x.cells.Count > 0).ToList();
				line += " " + sw.Count(x => x.len == 4) + "/" + sw.Count(x => x.cross) + "/" + sw.Count(x => x.len >= 5);
				Match(0, x => x.len * 10 + (x.cross ? 25 : 0));
			}
			o.WriteLine(line + " " + Base.GamePhase);
		}
	}
}
