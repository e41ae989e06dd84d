/*
 * Tests of the PickupLogger script. It scans near the player for weapon and cash objects and turns
 * on a light half a metre above each, orange for weapons and green for cash. A light is turned off
 * when its pickup is taken or the player moves away. A weapon carried by a ped gets no light, and
 * one the player just dropped stays dark for a while. Carry attaches an object to a ped with
 * offset (0, 0.3, 0.9).
 */
using GTA.Native;
using Xunit;

namespace Tests
{
    public class PickupTests
    {
        [Fact]
        public void PickupsNearThePlayerGlowUntilTakenOrLeftBehind()
        {
            using (var game = new Game("PickupLogger"))
            {
                // The M4 lies at 5 m and the cash at 8 m. The Glock at 40 m is too far, and the
                // bin is not a pickup.
                game.Do("object w_m4 5 0 0", "object cj_cash_pile_1 0 8 0", "object w_glock 40 0 0", "object cj_bin 3 0 0");
                string scan = game.Do("wait 1500");
                // Lines start with game time, so the first scan comes at 1500 ms.
                Assert.Contains("1500 light on at (5, 0, 0.5) colour (252, 120, 25) alpha 255", scan);
                Assert.Contains("1500 light on at (0, 8, 0.5) colour (115, 255, 0) alpha 255", scan);
                Assert.DoesNotContain("(40, 0, 0.5)", scan);
                Assert.DoesNotContain("(3, 0, 0.5)", scan);

                Assert.Contains("light off at (5, 0, 0.5)", game.Do("goto 5 0.5 0", "wait 20"));
                // At (-40, 8, 0) the player is 40 m from the cash, which turns its light off.
                Assert.Contains("light off at (0, 8, 0.5)", game.Do("goto -40 8 0", "wait 200"));
            }
        }

        [Fact]
        public void AWeaponJustDroppedByThePlayerStaysDarkForTwoSeconds()
        {
            using (var game = new Game("PickupLogger"))
            {
                // Switching from the M4 to unarmed next to a w_m4 object counts as a drop. It is
                // dark after 1500 ms and lit by 3000 ms.
                game.Do("weapon Rifle_M4", "object w_m4 0.5 0 0", "wait 1500");
                Assert.DoesNotContain("light on", game.Do("weapon Unarmed", "goto 0 10 0", "wait 1500"));
                Assert.Contains("light on at (0.5, 0, 0.5)", game.Do("wait 1500"));
            }
        }

        static void Carry(Game game, int obj, int ped)
        {
            // The ped at (-10, 0, 0) puts the M4 at (-10, 0.3, 0.9), and its light would be 0.5
            // higher, at (-10, 0.3, 1.4).
            Function.Call("ATTACH_OBJECT_TO_PED", game.Entity(obj), game.Entity(ped), 0, 0f, 0.3f, 0.9f, 0f, 0f, 0f, 0);
        }

        [Fact]
        public void AWeaponAPedHoldsDoesNotGlowButCashAlwaysDoes()
        {
            using (var game = new Game("PickupLogger"))
            {
                // Same type in hand, 0.5 m away.
                game.Do("ped M_Y_COP 10 0 0", "weapon 1 Rifle_AK47", "object w_ak47 10 0.5 0");
                // Another type in hand, the object carried at hand height.
                game.Do("ped M_Y_COP -10 0 0", "weapon 3 Handgun_Glock", "object w_m4 -10 0 0");
                Carry(game, 4, 3);
                // Another type in hand, the object on the ground beside the ped.
                game.Do("ped M_Y_COP 0 10 0", "weapon 5 Handgun_Glock", "object w_uzi 0 11 0");
                // Cash carried at hand height.
                game.Do("ped M_Y_COP 0 -10 0", "object cj_cash_pile_1 0 -10 0");
                Carry(game, 8, 7);
                string scan = game.Do("wait 1500");
                // An AK47 half a metre from a ped holding an AK47 gets no light.
                Assert.DoesNotContain("light on at (10, 0.5, 0.5)", scan);
                Assert.DoesNotContain("light on at (-10, 0.3, 1.4)", scan);
                Assert.DoesNotContain("light on at (-10, 0, 0.5)", scan);
                // The Uzi lies beside a ped holding a Glock and still glows.
                Assert.Contains("light on at (0, 11, 0.5)", scan);
                // Carried cash at (0, -9.7, 0.9) glows 0.5 m higher.
                Assert.Contains("light on at (0, -9.7, 1.4)", scan);
            }
        }

        [Fact]
        public void APickupIsTakenWithin2MetresOnlyWithItsWeaponInHand()
        {
            using (var game = new Game("PickupLogger"))
            {
                // During the scan the player stands 20 m away, so both weapons, 1.6 m either side
                // of the origin, get lights.
                game.Do("object w_m4 1.6 0 0", "object w_glock -1.6 0 0", "goto 0 20 0", "wait 1500");
                // At the origin both are within 2 m, but only the M4, the weapon in hand, is
                // taken.
                string near = game.Do("weapon Rifle_M4", "goto 0 0 0", "wait 20");
                Assert.Contains("light off at (1.6, 0, 0.5)", near);
                Assert.DoesNotContain("light off at (-1.6, 0, 0.5)", near);
            }
        }
    }
}
