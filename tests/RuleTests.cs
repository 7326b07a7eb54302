/*
 * Tests for a small Unity game. Each test builds a fresh Game inside a using block, drives it
 * through named buttons, held axes, clicks and simulated waits, and checks the text log in
 * game.Output. Game.Find, Game.Field and Game.Call reach scene objects, private fields and private
 * methods by name. Tests also read and set shared singletons such as WitchController.instance and
 * PoofPooler.instance, so each test sets up the state it needs first. The tests cover random bags,
 * the shop, interaction, spells, object pools and quitting.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>The shuffle bags give every entry once before any repeats.</summary>
public class ShuffleBagTests
{
    [Fact]
    public void GreetingsRemarksAndBosLinesComeOnceEachBeforeRepeats()
    {
        using var game = new Game();
        var greetings = new TetrisDialogue { Default = new List<string> { "a", "b", "c" } };
        greetings.Init();
        // Default is already listed in sorted order, so three sorted draws equal to it means each
        // entry came exactly once; the fourth draw only has to be some entry, since the bag has
        // refilled.
        Assert.Equal(greetings.Default, Enumerable.Range(0, 3).Select(_ => greetings.returnGreeting()).OrderBy(s => s));
        Assert.Contains(greetings.returnGreeting(), greetings.Default);

        var sign = Game.Find<InteractableItem>("Signpost");
        var remarks = Enumerable.Range(0, 4).Select(_ => sign.observeText()).ToList();
        // Four draws must match the random observations plus the default one, each drawn once.
        Assert.Equal(sign.RandomObservations.Append(sign.defaultObserve).OrderBy(s => s), remarks.OrderBy(s => s));

        var bo = Game.Find<BlackMarketController>("Bo");
        // getDialogue is private, so it is called by name through Game.Call.
        var lines = Enumerable.Range(0, 3).Select(_ => (string)Game.Call(bo, "getDialogue")).ToList();
        Assert.Equal(bo.BoDialogue.OrderBy(s => s), lines.OrderBy(s => s));
        Assert.Contains((string)Game.Call(bo, "getDialogue"), bo.BoDialogue);
    }

    [Fact]
    public void NavigationGivesEachNodeOnceThenFallsBackToTheLastWhenNoneIsFree()
    {
        using var game = new Game();
        var navigation = Game.Find<NavigationDatat>("Wyatt");
        // Each draw must be a different entry whose node is then marked unavailable.
        var drawn = Enumerable.Range(0, 3).Select(_ => navigation.returnThingy()).ToList();
        Assert.Equal(3, drawn.Distinct().Count());
        Assert.All(drawn, thing => Assert.False(thing.Node.isAvailable));
        // With no free node left, the fourth draw returns the same object as the third and logs
        // the fallback message.
        Assert.Same(drawn[2], navigation.returnThingy());
        Assert.EndsWith("None of the nodes are currently available\n", game.Output);
        // A second component sharing the same list still returns one of its entries, even though
        // every node is now taken.
        var fresh = navigation.gameObject.AddComponent<NavigationDatat>();
        fresh.thingsToDo = navigation.thingsToDo;
        Assert.Contains(fresh.returnThingy(), navigation.thingsToDo);
    }

    [Fact]
    public void TheOlderWalkerSkipsAPlaceAnotherHasClaimed()
    {
        using var game = new Game();
        var mabel = Game.Find<CharacterMover>("Mabel");
        // Six seconds lets Mabel claim a place before the test inspects the places.
        game.Wait(6);
        var own = mabel.PlacesToCheckOut.Single(place => place.isBeingWalkedTowards);
        // Single on both queries means exactly one place is claimed and exactly one other place
        // exists.
        var other = mabel.PlacesToCheckOut.Single(place => place != own);
        other.isBeingWalkedTowards = true;
        for (int i = 0; i < 3; i++)
        {
            mabel.SetNewDestination();
            // Once the only other place is claimed, every redraw must keep Mabel's own place as
            // the agent's destination.
            Assert.Equal(own.transform.position, mabel.GetComponent<NavMeshAgent>().destination);
        }
        // More walkers than places: with every place claimed, another walker still picks one.
        var copy = Object.Instantiate(mabel.gameObject).GetComponent<CharacterMover>();
        // The draw runs on a background thread with a two-second join, so a draw that never
        // finishes fails the test instead of hanging it.
        var draw = new Thread(copy.SetNewDestination) { IsBackground = true };
        draw.Start();
        Assert.True(draw.Join(2000));
        Assert.Contains(copy.PlacesToCheckOut, place => place.transform.position == copy.GetComponent<NavMeshAgent>().destination);
    }
}

public class BlackMarketTests
{
    /// <summary>
    /// Sets the score first, then opens Bo's shop: A starts the talk, Submit moves past the
    /// greeting, and the short wait lets the shop UI appear.
    /// </summary>
    static BlackMarketUI Open(Game game, int score)
    {
        WitchController.instance.currentScore = score;
        var bo = Game.Find<BlackMarketController>("Bo");
        game.StandBy(bo);
        game.Press("A Button");
        game.Press("Submit");
        game.Wait(0.1f);
        return bo.UI;
    }

    [Fact]
    public void TheSelectionWrapsBothWays()
    {
        using var game = new Game();
        Open(game, 0);
        // One step one way from the opening item reaches the own-hat entry, and one step back
        // returns to the top hat. This shows the selection moves across the ends of the list in
        // both directions.
        game.Hold("Menu Vertical", 1, 0.1f);
        Assert.EndsWith("Bo: Your own hat, kid.\n", game.Output);
        game.Hold("Menu Vertical", -1, 0.1f);
        Assert.EndsWith("Bo: A top hat. Very fancy. 5 konpeito.\n", game.Output);
    }

    [Fact]
    public void BuyingAboveTheScoreIsRefused()
    {
        using var game = new Game();
        // A score of 4 against the 5-konpeito top hat is refused. The score stays at 4 and the
        // first item stays at Buy.
        var market = Open(game, 4);
        game.Press("A Button");
        Assert.Contains("Bo: Ya Don't got enough dosh Kiddo\n", game.Output);
        Assert.Equal(4, WitchController.instance.currentScore);
        Assert.Equal(BlackMarketUI.itemState.Buy, market.BlackMarket[0].Unlocked);
    }

    [Fact]
    public void EquippingLeavesOneHatWornAndAWornHatIsSaidToBeWorn()
    {
        using var game = new Game();
        var market = Open(game, 3);
        // With a score of 3, two single steps with an A press after each leave the items at Buy,
        // Bought and Equipped. The one-second waits let each purchase finish.
        game.Hold("Menu Vertical", -1, 0.1f);
        game.Press("A Button");
        game.Wait(1);
        game.Hold("Menu Vertical", -1, 0.1f);
        game.Press("A Button");
        game.Wait(1);
        Assert.Equal(new[] { BlackMarketUI.itemState.Buy, BlackMarketUI.itemState.Bought, BlackMarketUI.itemState.Equipped }, market.BlackMarket.Select(i => i.Unlocked));
        Assert.True(WitchCosmetics.instance.defaultHat.Hat.activeSelf);
        // Only one object under the witch has a name ending in "Hat", so equipping leaves a single
        // hat in place.
        Assert.Single(game.Witch.GetComponentsInChildren<Transform>(), t => t.name.EndsWith("Hat"));
        // Pressing A again on the equipped entry gives the already-wearing line.
        game.Press("A Button");
        Assert.Contains("Bo: But you're already wearing that...", game.Output);
    }

    [Fact]
    public void AnUnknownCosmeticFallsBackToTheDefaultHat()
    {
        using var game = new Game();
        // "Crown" is not a known cosmetic, so the coroutine logs an error and the default hat is
        // shown.
        WitchCosmetics.instance.StartCoroutine(WitchCosmetics.instance.ApplyCosmetic("Crown"));
        game.Wait(0.5f);
        Assert.Contains("Error: Target cosmetic does not exist", game.Output);
        Assert.True(WitchCosmetics.instance.defaultHat.Hat.activeSelf);
    }
}

public class InteractionTests
{
    [Fact]
    public void AnItemWinsATieWithACharacterAndACloserCharacterWins()
    {
        using var game = new Game();
        var sign = Game.Find<InteractableItem>("Signpost");
        var wyatt = Game.Find<CharacterBrain>("Wyatt");
        // ResetPath stops Wyatt walking, so the positions set below stay fixed.
        wyatt.Agent_.ResetPath();
        // The sign and Wyatt are both 2 units from the origin, and the tie goes to the item.
        sign.transform.position = new Vector3(2, 0, 0);
        wyatt.transform.position = new Vector3(-2, 0, 0);
        game.Wait(0.1f);
        Assert.Same(sign.transform, WitchInteractor.instance.currentTarget);
        game.Press("A Button");
        Assert.Contains("Enter Dialogue with Signpost", game.Output);
        game.Press("Submit");
        // At 1.5 units Wyatt is closer than the sign and becomes the target.
        wyatt.transform.position = new Vector3(-1.5f, 0, 0);
        game.Wait(0.1f);
        Assert.Same(wyatt.transform, WitchInteractor.instance.currentTarget);
    }

    [Fact]
    public void DialogueDataCountsOnlyAcceptedItemsAsCollected()
    {
        using var game = new Game();
        var data = Game.Find<DialogueData>("Wyatt");
        var duck = data.itemResponses[0].refItem;
        var sock = data.itemResponses[1].refItem;
        Assert.False(data.collectedAllitems());
        // Giving the sock is refused, so it does not count toward all items collected.
        Assert.False(data.response(sock).AcceptItem);
        Assert.False(data.collectedAllitems());
        // An item with no matching entry gets a null response.
        Assert.Null(data.response(ScriptableObject.CreateInstance<ItemObject>()));
        Assert.True(data.response(duck).collected);
        Assert.True(data.collectedAllitems());
        data.itemResponses.Clear();
        // With the list emptied there is nothing left to collect, so the check reports true.
        Assert.True(data.collectedAllitems());
    }

    [Fact]
    public void ARefusedItemRunsItsBlockAndAnUnknownOneGetsADisinterestedLine()
    {
        using var game = new Game();
        // Opens the inventory, steps to the sock and gives it to Wyatt. The refusal line appears
        // and both inventory items remain.
        game.Press("D Button");
        game.Hold("Menu Vertical", -1, 0.1f);
        game.Press("A Button");
        game.Press("A Button");
        game.Press("Submit");
        Assert.EndsWith("Wyatt: I'm not touching that sock.\n", game.Output);
        Assert.Equal(2, InventoryUI.instance.items.Count);
        game.Press("Submit");
        game.Wait(0.2f);
        game.StandBy(Game.Find<CharacterBrain>("Mabel"));
        game.Press("A Button");
        game.Press("Submit");
        // Mabel has no response for the item, so she gives her disinterested line and the hand
        // keeps the item.
        Assert.EndsWith("Mabel: No thank you, dear.\n", game.Output);
        Assert.NotNull(InventoryUI.instance.Hand.CurrentItem);
    }

    [Fact]
    public void AnUnknownNameIsLoggedAndThrows()
    {
        using var game = new Game();
        var spawner = Object.FindObjectsOfType<NPCSpawner>().Single();
        // An unknown name logs the error line and then throws NullReferenceException.
        Assert.Throws<NullReferenceException>(() => spawner.SpawnNPC("Nobody"));
        Assert.EndsWith("Error: reeeeeeeeeeeeeeeeeeeee\n", game.Output);
    }

    [Fact]
    public void TheGumballMachineStopsPayingPastItsSlots()
    {
        using var game = new Game();
        game.StandBy(Game.Find<GumballMachine>("Gumball Machine"));
        // Each round presses A, advances twice and waits two seconds. After four rounds the score
        // is 6, so the later rounds pay nothing more.
        for (int i = 0; i < 4; i++)
        {
            game.Press("A Button");
            game.Press("Submit");
            game.Press("Submit");
            game.Wait(2);
        }
        Assert.Equal(6, WitchController.instance.currentScore);
    }
}

public class TransformAndSpellTests
{
    [Fact]
    public void AnOutOfRangeStartIndexWrapsAndTransformingWrapsToTheFirstForm()
    {
        using var game = new Game();
        var thing = new GameObject("Thing");
        // The object stays inactive until its three forms are added, so the setup on activation
        // sees all of them.
        thing.SetActive(false);
        var forms = thing.AddComponent<TransformableObject>();
        for (int i = 0; i < 3; i++)
        {
            var node = new GameObject("Form " + i).AddComponent<TransformNode>();
            node.transform.SetParent(thing.transform);
            forms.currentObjects.Add(node);
        }
        forms.startID = 5;
        thing.SetActive(true);
        // A start index of 5 with three forms wraps to 2 (5 mod 3), and only the third form is
        // active.
        Assert.Equal(2, forms.id);
        Assert.Equal(new[] { false, false, true }, forms.currentObjects.Select(n => n.gameObject.activeSelf));
        Assert.Equal("Transformable", thing.tag);
        // Transforming from index 2 wraps to 0 and shows the first form.
        forms.TryDoTransform();
        game.Wait(0.3f);
        Assert.Equal(0, forms.id);
        Assert.True(forms.currentObjects[0].gameObject.activeSelf);
    }

    [Fact]
    public void ASpellThatHitsSomethingElsePlaysItsCollideSound()
    {
        using var game = new Game();
        var sign = Game.Find<InteractableItem>("Signpost");
        // The signpost is placed 1.5 units along +z so the spell hits it.
        sign.transform.position = new Vector3(0, 0, 1.5f);
        game.Press("B Button");
        game.Wait(0.2f);
        Assert.Contains(game.Output.Split('\n'), line => line.StartsWith("Cast Sphere") && line.Contains("Signpost"));
        // Two sources are playing after the hit, and Wyatt's id stays at 0.
        Assert.Equal(2, SoundEffectController.instance.sources.Count(s => s.isPlaying));
        Assert.Equal(0, Game.Find<CharacterBrain>("Wyatt").id);
    }

    [Fact]
    public void ASpellThatHitsNothingLivesOneSecondAndCastsWaitForTheCooldown()
    {
        using var game = new Game();
        // Facing +x, the spell hits nothing. The second B press falls inside the cooldown, so only
        // one projectile exists.
        game.Witch.transform.rotation = Quaternion.LookRotation(Vector3.right);
        game.Press("B Button");
        game.Press("B Button");
        game.Wait(0.2f);
        var spell = Object.FindObjectsOfType<MagicProjectile>().Single();
        game.Wait(0.8f);
        // At 1.0 s after the cast (0.2 + 0.8) the spell is still active; by 1.2 s it is inactive.
        Assert.True(spell.gameObject.activeSelf);
        game.Wait(0.2f);
        Assert.False(spell.gameObject.activeSelf);
        Assert.DoesNotContain("Cast Sphere", game.Output);
        // A cast after the cooldown reuses the pooled projectile, so the list still holds one.
        game.Press("B Button");
        game.Wait(0.3f);
        Assert.Single(Game.Field<List<MagicProjectile>>(game.Witch.GetComponent<WitchShooter>(), "transformProjectiles"));
    }

    [Fact]
    public void AWandererGivesUpOnANodeItCannotReachAfterFifteenSeconds()
    {
        using var game = new Game();
        var wyatt = Game.Find<CharacterBrain>("Wyatt");
        // With speed 0 Wyatt can never reach a node. At 21 s the node is noted; 12 s later it is
        // unchanged, and 4 s after that (16 s) it has changed.
        wyatt.GetComponent<NavMeshAgent>().speed = 0;
        game.Wait(21);
        var node = wyatt.currentThing.Node;
        game.Wait(12);
        Assert.Same(node, wyatt.currentThing.Node);
        game.Wait(4);
        Assert.NotSame(node, wyatt.currentThing.Node);
    }
}

/// <summary>The pools hand out a free member and grow only when all are busy.</summary>
public class PoolTests
{
    [Fact]
    public void PuffsPipsSoundsBubblesAndSpellsGrowOnlyWhenAllAreBusy()
    {
        using var game = new Game();
        var puffs = Game.Field<List<PoofPooler.poofTracker>>(PoofPooler.instance, "Humanoids");
        foreach (var name in new[] { "Barrel", "Lamp", "Signpost", "Wyatt" })
            PoofPooler.instance.DoPoofVoid(PoofPooler.PoofType.Humanoid, Game.Find<Transform>(name));
        Assert.Equal(4, puffs.Count);
        game.Wait(2);
        // After two seconds a tracker is free again, so a fifth puff leaves the count at 4.
        PoofPooler.instance.DoPoofVoid(PoofPooler.PoofType.Humanoid, game.Witch.transform);
        Assert.Equal(4, puffs.Count);

        var pips = Game.Field<List<LegoPip>>(PipManager.instance, "pips");
        // The pool starts with 10 pips; two casts two seconds apart leave 12.
        Assert.Equal(10, pips.Count);
        PipManager.instance.CastPips(game.Witch.transform);
        game.Wait(2);
        PipManager.instance.CastPips(game.Witch.transform);
        Assert.Equal(12, pips.Count);

        game.Wait(2);
        var sound = SoundEffectController.instance;
        // Four sounds at once grow the pool to four sources. After one second one is free again,
        // so the next sound adds none.
        for (int i = 0; i < 4; i++) SoundEffectController.SuccessSound();
        Assert.Equal(4, sound.sources.Count);
        game.Wait(1);
        SoundEffectController.SuccessSound();
        Assert.Equal(4, sound.sources.Count);

        var bubbles = Game.Field<List<SpeechBubble>>(TextboxController.instance, "bubbles");
        for (int i = 0; i < 4; i++) TextboxController.instance.returnInactive();
        Assert.Equal(4, bubbles.Count);
        // No bubble was returned, so the fifth and sixth requests grow the list from 4 to 6.
        TextboxController.instance.returnInactive();
        TextboxController.instance.returnInactive();
        Assert.Equal(6, bubbles.Count);
        TextboxController.instance.textBoxObj.SetActive(true);
        // Re-running Start with the text box active leaves every bubble inactive.
        Game.Call(TextboxController.instance, "Start");
        Assert.All(Game.Field<List<SpeechBubble>>(TextboxController.instance, "bubbles"), b => Assert.False(b.gameObject.activeSelf));
    }
}

public class QuitTests
{
    [Fact]
    public void TheTitlesQuitAndThePauseMenusQuitBothQuitAfterTheFade()
    {
        // town: false starts on the title screen. Quit is only requested after the one-second
        // fade.
        using (var game = new Game(town: false))
        {
            game.Click("Quit");
            Assert.False(Engine.quitRequested);
            game.Wait(1);
            Assert.True(Engine.quitRequested);
        }
        using (var game = new Game())
        {
            // Quitting from the pause menu also waits for the fade and hides the pause menu.
            game.Press("Start");
            game.Click("Quit");
            game.Wait(1);
            Assert.True(Engine.quitRequested);
            Assert.False(PauseMenu.instance.gameObject.activeSelf);
        }
    }
}
