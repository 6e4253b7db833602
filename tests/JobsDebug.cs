using System.Linq;
using Xunit;
using Xunit.Abstractions;
using static TestGame;
public class JobsDebug
{
	ITestOutputHelper o; public JobsDebug(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Dbg()
	{
		Map(15, 1, () => { Data.SetLocation(1, "true", Ago(1), "0", "0", "0", d => { }); AddCoins(20); });
		Until(() => false, 1);
		o.WriteLine(Base.curRound + " " + Base.GamePhase);
		o.WriteLine(Run("show location1"));
		Tap("level16"); o.WriteLine("details " + Opened("MenuLevelDetails", 1));
		Tap("location1"); o.WriteLine("menu " + Opened("MenuLocation", 2));
		o.WriteLine(Run("show MenuLocation"));
		o.WriteLine(Tap("b_buy"));
		Until(() => false, 3);
		o.WriteLine(Base.GamePhase + " " + Coins + " " + Base.PhasesStack.Count);
		o.WriteLine(Run("show location1"));
		for (int i = 0; i < 8; i++) { Until(() => false, 1); o.WriteLine(Base.GamePhase + " " + Base.SubGamePhase + " " + Base.PhasesStack.Count); }
		Tap("level16"); o.WriteLine("details " + Opened("MenuLevelDetails", 1));
		o.WriteLine(string.Join("\n", UnityEngine.Host.Errors));
	}
}
