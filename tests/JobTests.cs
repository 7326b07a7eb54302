using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

/// <summary>One short test for each job in the game, played through the start's scenes.</summary>
public class JobTests
{
    static float Signed(float degrees) => degrees > 180 ? degrees - 360 : degrees;

    static int Count(string text, string part) => (text.Length - text.Replace(part, "").Length) / part.Length;

    [Fact]
    public void TitleFadesInMusicAndWalksACharacterThatRestsAndWalksOn()
    {
        using var game = new Game(town: false);
        game.Wait(2);
        var title = TitleControl.instance;
        Assert.Equal(0, title.group.alpha);
        Assert.False(title.group.blocksRaycasts);
        Assert.True(title.titleBGM.volume > 0.9f);
        Assert.Single(title.characters, c => c.gameObject.activeSelf);
        Assert.Contains("arrived", game.Output);
        game.Wait(16);
        Assert.True(Count(game.Output, "set pos") >= 2);
        game.Wait(40);
        Assert.Single(title.characters, c => c.gameObject.activeSelf);
        game.Wait(185);
        Assert.All(title.characters, c => Assert.True(c.gameObject.activeSelf));
    }

    [Fact]
    public void PlayFadesRunsTheStartBlockLoadsTheTownOnce()
    {
        using var game = new Game(town: false);
        game.Wait(1.5f);
        game.Click("Play");
        game.Wait(0.6f);
        Assert.Equal(1, TitleControl.instance.group.alpha);
        Assert.Contains("Once upon a time", game.Output);
        Assert.True(WitchController.instance == null);
        game.Press("Submit");
        game.Wait(1);
        var witch = WitchController.instance;
        Assert.NotNull(witch);
        Assert.NotNull(PipCanvas.instance);
        Assert.Equal(0, TitleControl.instance.group.alpha);
        TitleControl.instance.Load();
        game.Wait(2);
        Assert.Equal(1, Count(game.Output, "Once upon a time"));
        Assert.Same(witch, WitchController.instance);
    }

    [Fact]
    public void WalkingIntoTheTownGateFadesInAndQuits()
    {
        using var game = new Game();
        game.Hold("Vertical", -1, 8);
        Assert.True(Engine.quitRequested);
        Assert.Equal(1, TitleControl.instance.group.alpha);
    }

    [Fact]
    public void StartPausesAndStartOrBClosesThePauseMenu()
    {
        using var game = new Game();
        game.Press("Start");
        Assert.True(PauseMenu.instance.gameObject.activeSelf);
        Assert.True(WitchController.instance.paused);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Assert.Equal("Resume", EventSystem.current.currentSelectedGameObject.name);
        game.Press("Start");
        Assert.False(PauseMenu.instance.gameObject.activeSelf);
        Assert.False(WitchController.instance.paused);
        game.Press("Start");
        game.Press("B Button");
        Assert.False(PauseMenu.instance.gameObject.activeSelf);
        Assert.False(WitchController.instance.paused);
    }

    [Fact]
    public void WalkMovesRelativeToTheCameraTurnsAndEasesTheAnimationToRest()
    {
        using var game = new Game();
        var anim = game.Witch.GetComponent<WitchAnimator>().Anim;
        // Walking without run eases in over walkDuration, whatever runDuration is.
        typeof(WitchMover).GetField("runDuration", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(game.Witch.GetComponent<WitchMover>(), 10f);
        Input.SetAxis("Horizontal", 1);
        game.Wait(1);
        Assert.Equal(1, anim.GetFloat("Speed"));
        game.Hold("Horizontal", 0, 0);
        var position = game.Witch.transform.position;
        Assert.InRange(position.x, 1.5f, 3);
        Assert.Equal(0, position.y);
        Assert.InRange(position.z, -0.5f, 0.5f);
        Assert.True(game.Witch.transform.forward.x > 0.9f);
        Assert.InRange(anim.GetFloat("Speed"), 0.01f, 0.99f);
        game.Wait(0.3f);
        Assert.Equal(0, anim.GetFloat("Speed"));
        game.Witch.GetComponent<WitchMover>().DoJump();
        game.Wait(0.1f);
        Assert.True(game.Witch.transform.position.y > 0);
        game.Wait(2);
        Assert.Equal(0, game.Witch.transform.position.y);
    }

    [Fact]
    public void BCastsASpellThatTransformsWhatItHits()
    {
        using var game = new Game();
        var wyatt = Game.Find<CharacterBrain>("Wyatt");
        game.Press("B Button");
        Assert.True(game.Witch.GetComponent<WitchAnimator>().Anim.GetBool("Cast"));
        game.Wait(0.5f);
        var spell = Object.FindObjectsOfType<MagicProjectile>().Single();
        Assert.True(spell.EndParticleSystem.activeSelf);
        game.Wait(1);
        Assert.Equal(1, wyatt.id);
        Assert.False(spell.gameObject.activeSelf);
    }

    [Fact]
    public void TransformingCyclesFormsAndMaterialsAndHandsTheFormsTuningToTheCharacter()
    {
        using var game = new Game();
        var barrel = Game.Find<TransformableObject>("Barrel");
        var lamp = Game.Find<TransformableMaterial>("Lamp");
        var wyatt = Game.Find<CharacterBrain>("Wyatt");
        // A character's form under a thing that is no character transforms as a plain form.
        barrel.currentObjects[1] = barrel.currentObjects[1].gameObject.AddComponent<CharacterNode>();
        barrel.TryDoTransform();
        lamp.TryDoTransform();
        wyatt.TryDoTransform();
        game.Wait(0.1f);
        Assert.Contains(barrel.GetComponentsInChildren<Transform>(), t => t.name == "Small Poof(Clone)");
        game.Wait(0.2f);
        Assert.False(barrel.currentObjects[0].gameObject.activeSelf);
        Assert.True(barrel.currentObjects[1].gameObject.activeSelf);
        Assert.Equal("Lamp Blue", lamp.TargetRenderers[0].material.name);
        var alien = (AlienNode)wyatt.currentObjects[1];
        Assert.True(alien.gameObject.activeSelf);
        Assert.False(wyatt.currentObjects[0].gameObject.activeSelf);
        Assert.True(alien.Trinket.activeSelf);
        Assert.All(wyatt.GetComponentsInChildren<SkinnedMeshRenderer>(), r => Assert.Same(alien.Pallet, r.material));
        Assert.Equal(3, wyatt.GetComponent<NavMeshAgent>().speed);
        Assert.Equal(alien.interactDist, wyatt.currentDist);
    }

    [Fact]
    public void ANearAnItemSaysARemarkWithTheDialogueCameraAndTheDongleGlidesOver()
    {
        using var game = new Game();
        var sign = Game.Find<InteractableItem>("Signpost");
        var interactor = game.Witch.GetComponent<WitchInteractor>();
        game.StandBy(sign);
        game.Wait(1);
        Assert.Same(sign.transform, interactor.currentTarget);
        var dongle = Object.FindObjectsOfType<WorldDongle>().Single().transform.position;
        Assert.Equal(sign.transform.position + Vector3.up * sign.vertOffset, dongle);
        game.Press("A Button");
        Assert.Equal(20, interactor.cam.Priority);
        Assert.Contains(sign.RandomObservations.Concat(new[] { sign.defaultObserve }), line => game.Output.EndsWith(line + "\n"));
        Assert.Contains(SoundEffectController.instance.sources, s => s.isPlaying);
        game.Press("Submit");
        Assert.Equal(3, interactor.cam.Priority);
        Assert.False(interactor.interactionOverride);
    }

    [Fact]
    public void TalkingRunsTheGreetingThenStartFacesTheWitchThenWalksOn()
    {
        using var game = new Game();
        Assert.Matches("Enter Dialogue with Wyatt\nWyatt: Oh, hello there, witch.\nWyatt: Gus is home, the door's open.\nStop Dialogue", game.Output);
        game.Wait(22);
        var wyatt = Game.Find<CharacterBrain>("Wyatt");
        game.StandBy(wyatt, 2);
        game.Press("A Button");
        Assert.True(wyatt.beingInteractedWith);
        game.Wait(1);
        Assert.True(Vector3.Dot(wyatt.transform.forward, Vector3.right) > 0.99f);
        var stood = wyatt.transform.position;
        game.Press("Submit");
        game.Wait(0.2f);
        game.Press("Submit");
        game.Wait(0.5f);
        Assert.False(wyatt.beingInteractedWith);
        Assert.NotEqual(stood, wyatt.transform.position);
        Assert.Equal(2, Count(game.Output, "Wyatt: Gus is home"));
    }

    [Fact]
    public void AnAcceptedItemIsTakenAndDestroyedAndPaidFor()
    {
        using var game = new Game();
        game.Press("D Button");
        game.Press("A Button");
        var duck = InventoryUI.instance.Hand.CurrentItem;
        Assert.Equal("Rubber Duck", duck.refItem.ItemName);
        game.Press("A Button");
        game.Press("Submit");
        Assert.Contains("Accept Item\nWyatt: A rubber duck!", game.Output);
        Assert.True(Game.Find<CharacterBrain>("Wyatt").activeAnim().GetBool("Accept"));
        Assert.True(duck == null);
        Assert.Null(InventoryUI.instance.Hand.CurrentItem);
        Assert.Single(InventoryUI.instance.items);
        game.Press("Submit");
        game.Wait(1);
        Assert.Equal(5, WitchController.instance.currentScore);
    }

    [Fact]
    public void DOpensTheInventoryAndAPutsTheSelectedItemInTheHand()
    {
        using var game = new Game();
        game.Press("D Button");
        Assert.True(InventoryUI.instance.inventoryOverrride);
        Assert.True(InventoryUI.instance.inventoryPanel.activeSelf);
        Assert.EndsWith("Selected Item: Rubber Duck\n", game.Output);
        game.Hold("Menu Vertical", -1, 0.2f);
        Assert.EndsWith("Selected Item: Old Sock\n", game.Output);
        game.Press("A Button");
        Assert.Equal("Old Sock", InventoryUI.instance.Hand.CurrentItem.refItem.ItemName);
        Assert.False(InventoryUI.instance.inventoryOverrride);
        Assert.False(InventoryUI.instance.inventoryPanel.activeSelf);
    }

    [Fact]
    public void AWandererWalksToAFreeNodeFacesItSaysItsLinesInABubbleAndMovesOn()
    {
        using var game = new Game();
        var wyatt = Game.Find<CharacterBrain>("Wyatt");
        game.Wait(21);
        var node = wyatt.currentThing.Node;
        Assert.False(node.isAvailable);
        Assert.True(node.isBeingWalkedTowards);
        game.Wait(15);
        Assert.True(Vector3.Distance(node.transform.position, wyatt.transform.position) <= 0.5f);
        Assert.Matches("\\(Bubble\\(Clone\\)\\) Wyatt hums at spot \\d\\.\n(.*\n)*\\(Bubble\\(Clone\\)\\) What a view\\.", game.Output);
        game.Wait(12);
        Assert.NotSame(node, wyatt.currentThing.Node);
        Assert.True(node.isAvailable);
        Assert.DoesNotContain("Error", game.Output);
    }

    [Fact]
    public void TheOlderWalkerWalksItsPlacesKeepsItsTuningPerFormAndChecksOutABubble()
    {
        using var game = new Game();
        var mabel = Game.Find<CharacterMover>("Mabel");
        game.Wait(6);
        Assert.Contains(mabel.PlacesToCheckOut, place => place.isBeingWalkedTowards);
        mabel.GetComponent<CharacterBrain>().TryDoTransform();
        game.Wait(1);
        Assert.Equal(4, mabel.GetComponent<NavMeshAgent>().speed);
        game.Wait(8);
        Assert.Contains(mabel.PlacesToCheckOut, place => Vector3.Distance(place.transform.position, mabel.transform.position) <= 1);
        game.StandBy(mabel);
        game.Press("A Button");
        game.Press("Submit");
        Assert.Single(Object.FindObjectsOfType<SpeechBubble>());
        game.Press("Submit");
        game.Wait(0.2f);
        Assert.Empty(Object.FindObjectsOfType<SpeechBubble>());
        Assert.DoesNotContain("Error", game.Output);
    }

    [Fact]
    public void BosMarketSellsAHatAtExactlyThePriceAndClosesWithHisLine()
    {
        using var game = new Game();
        var bo = Game.Find<BlackMarketController>("Bo");
        WitchController.instance.currentScore = 3;
        game.StandBy(bo);
        game.Press("A Button");
        Assert.Contains(bo.BoDialogue, line => game.Output.EndsWith("Bo: " + line + "\n"));
        Assert.True(bo.CameraA.activeSelf);
        game.Press("Submit");
        game.Wait(0.1f);
        Assert.True(bo.CameraB.activeSelf && bo.UI.isOpen);
        Assert.EndsWith("Bo: A top hat. Very fancy. 5 konpeito.\n", game.Output);
        game.Hold("Menu Vertical", -1, 0.1f);
        Assert.EndsWith("Bo: A party hat. 3 konpeito.\n", game.Output);
        Assert.NotEqual(Vector3.zero, bo.UI.ItemButtons[1].Buy.ImageTarget.transform.localEulerAngles);
        game.Press("A Button");
        game.Wait(1);
        Assert.Equal(0, WitchController.instance.currentScore);
        Assert.Equal(BlackMarketUI.itemState.Equipped, bo.UI.BlackMarket[1].Unlocked);
        Assert.True(Game.Find<Transform>("Party Hat").gameObject.activeSelf);
        Assert.False(WitchCosmetics.instance.defaultHat.Hat.activeSelf);
        game.Press("B Button");
        game.Wait(0.1f);
        Assert.EndsWith("Bo: I didn't like you anyway\n", game.Output);
        game.Press("Submit");
        Assert.False(bo.CameraA.activeSelf || bo.CameraB.activeSelf || bo.UI.gameObject.activeSelf);
        Assert.False(WitchInteractor.instance.interactionOverride);
    }

    [Fact]
    public void CastPipsArcOutLandAndArePickedUpWithinReach()
    {
        using var game = new Game();
        PipManager.instance.CastPips(game.Witch.transform.position, 3);
        game.Wait(0.5f);
        var flying = Object.FindObjectsOfType<LegoPip>();
        Assert.Equal(3, flying.Length);
        Assert.All(flying, pip => Assert.Equal(LegoPip.PipState.Moving, pip.currentState));
        Assert.Contains(flying, pip => pip.transform.position.y > 0.5f);
        game.Wait(1);
        Assert.Equal(3, WitchController.instance.currentScore);
        Assert.Equal(3, PipCanvas.instance.score);
        Assert.EndsWith("Konpeito: 3\n", game.Output);
        Assert.Empty(Object.FindObjectsOfType<LegoPip>());
    }

    [Fact]
    public void TheGumballMachineCastsTwoPipsAfterItsRemark()
    {
        using var game = new Game();
        game.StandBy(Game.Find<GumballMachine>("Gumball Machine"));
        game.Press("A Button");
        game.Press("Submit");
        Assert.EndsWith("Clunk! Out roll two konpeito.\n", game.Output);
        game.Press("Submit");
        game.Wait(2);
        Assert.Equal(2, WitchController.instance.currentScore);
    }

    [Fact]
    public void FlowchartsOpenTheDoorAndSpawnCharacters()
    {
        using var game = new Game();
        Assert.True(House.instance.GetComponent<Animator>().GetBool("Open"));
        var spawner = Object.FindObjectsOfType<NPCSpawner>().Single();
        Assert.All(spawner.AllNPCS, npc => Assert.True(npc.NPC.activeSelf));
    }

    [Fact]
    public void SoundEffectsPlayOnFreePooledSources()
    {
        using var game = new Game();
        game.Wait(2);
        var sound = SoundEffectController.instance;
        Assert.Equal(3, sound.sources.Count);
        SoundEffectController.InventorySound();
        SoundEffectController.FailureSound();
        SoundEffectController.SuccessSound();
        Assert.All(sound.sources, s => Assert.True(s.isPlaying));
        Assert.Equal(3, sound.sources.Count);
        Assert.All(sound.sources, s => Assert.Same(sound.target, s.outputAudioMixerGroup));
    }

    [Fact]
    public void PropsAndUIMoveByThemselvesAndTheSayDialogOutlivesTheTitle()
    {
        using var game = new Game();
        var arrow = Game.Find<UIRot>("Sign Arrow");
        var vane = Game.Find<MultiAxisRotation>("Weathervane");
        var sign = Game.Find<MultiAxisUI>("Shop Sign");
        var plate = Game.Find<PointToCameraUI>("Wyatt Name Plate");
        float vaneStart = vane.transform.localEulerAngles.y;
        game.Wait(0.5f);
        Assert.InRange(Math.Abs(Signed(arrow.transform.localEulerAngles.z)), 0.1f, 10);
        Assert.InRange(vane.transform.localEulerAngles.y - vaneStart, 44, 46);
        Assert.InRange(Math.Abs(Signed(sign.transform.localEulerAngles.z)), 0.1f, 8);
        Assert.Equal(-Camera.main.transform.forward, plate.transform.forward);
        var cloner = Object.FindObjectsOfType<CamCloner>().Single();
        cloner.main.fieldOfView = 40;
        game.Wait(0.1f);
        Assert.Equal(40, cloner.alt.fieldOfView);
        Assert.NotNull(Game.Find<SayStatic>("SayDialog"));
        var bubble = TextboxController.instance.returnInactive();
        bubble.gameObject.SetActive(true);
        bubble.SetPos(new Vector3(1, 2, 3));
        game.Wait(0.3f);
        Assert.InRange(Vector3.Distance(new Vector3(1, 2, 3), bubble.transform.position), 0.01f, bubble.GetComponent<UIBase>().sinDist);
        Assert.Equal(Camera.main.transform.forward, bubble.transform.forward);
    }
}
