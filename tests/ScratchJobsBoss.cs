using Xunit;
using Xunit.Abstractions;
namespace Tests {
public class ScratchJobsBoss {
    readonly ITestOutputHelper o; public ScratchJobsBoss(ITestOutputHelper o) { this.o = o; }
    [Fact] public void SoloReachesBoss() {
        using var p = new Play();
        p.Do("wait 1.5"); G.DBG.god = true;
        p.Do("click Canvas/main_menu/solo", "wait 1", "click Canvas/SOLOMOD_menu/play", "wait 2", "click Canvas/GAME_SOLO/tap");
        var me = G.PL.players[0]; var steer = new Steer(p, me);
        for (int f = 0; f < 60 * 45; f++) { steer.Frame(0); if (f % 300 == 0) o.WriteLine(f + " " + G.MAP.build_map_queue_state + " " + p.Session.State() + " txt=" + G.MAP.GROUND_txt.text + " " + G.MAP.GROUND_txt.gameObject.activeSelf); }
    }
}}
