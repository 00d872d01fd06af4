/*
 * Plays matches end to end through the test engine. Open seeds eight challenge statuses so that
 * one challenge is current, loads the map, clicks that challenge's marker, passes through the
 * comic when one comes first, and then stores the game controller that Player, Opponent and Hud
 * read from. Each test calls Open before anything else and StartPlay before throwing.
 * ThrowAndScore sends the throw animation event and the basket and court messages itself with
 * SendMessage instead of waiting for them. The tests check a challenge's setup, power-up selection
 * and effects, scoring and combos, the opponent's throw, time-up and ties, pause, the winning
 * status and the computed launch velocity.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest
{
    /// <summary>
    /// Set at the end of Open and null until then, so the properties below and every helper need
    /// Open to have run first.
    /// </summary>
    AppGameMechanicController game;

    /// <summary>
    /// These re-read game.model on every access rather than caching the balls, so they follow
    /// whichever controller Open last found.
    /// </summary>
    BallController Player { get { return game.model.playerBall; } }
    BallController Opponent { get { return game.model.opponentBall; } }
    GameHUDModel Hud { get { return game.model.gameHUD.model; } }

    /// <summary>Plays a challenge from its marker on the map, with every challenge before it cleared.</summary>
    void Open(int level, int challenge, System.Action before = null)
    {
        Boot();
        // Eight statuses, four per level, indexed level * 4 + challenge, so level can only be 0 or
        // 1 and challenge 0 to 3. Open(0, 1) gives {1, 2, 0, 0, 0, 0, 0, 0}: every earlier index
        // gets 1 and the target gets 2.
        var statuses = new int[8];
        for (int i = 0; i < level * 4 + challenge; i++) statuses[i] = 1;
        statuses[level * 4 + challenge] = 2;
        // Runs after Boot and before SaveProgress and the map load, so GameSettings changes made
        // here (bought power-ups in J11 and J16) are already in place when the map and the match
        // read them.
        before?.Invoke();
        SaveProgress(statuses);
        Load("RoadMapScreen", frames: MapFrames);
        TutorialController.instance.ignoreTutorial = true;
        // Content has one child per level, and marker names are 1-based, so challenge 1 is found
        // as "Challenge2".
        Find<AppRoadMapController>().model.content.transform.GetChild(level).Find("Challenge" + (challenge + 1)).GetComponent<Button>().onClick.Invoke();
        // A marker leads either straight into the match or to the comic first, so either scene
        // ends the wait; after 200 frames the test fails.
        Assert.True(Engine.StepUntil(() => ActiveScene == "CoreLoopGame" || ActiveScene == "HQStory", 200));
        if (ActiveScene == "HQStory")
        {
            Engine.Step(ComicFrames);
            Find<AppHQStoryController>().OnClickPlay();
            Assert.True(Engine.StepUntil(() => ActiveScene == "CoreLoopGame", 200));
        }
        Engine.Step(80);
        game = Find<AppGameMechanicController>();
    }

    void StartPlay()
    {
        game.OnClickStartPlay();
        // Play counts as started once the game input object is active; the wait is capped at 400
        // frames.
        Assert.True(Engine.StepUntil(() => game.model.gameInput.gameObject.activeSelf, 400));
    }

    void Swipe()
    {
        // A drag from (500, 200) to (520, 800), which is 600 pixels up and 20 to the right, with a
        // frame stepped after each edge. J13 checks that the 20-pixel offset becomes x velocity 20
        // * 0.1.
        Input.Press(new Vector2(500, 200));
        Engine.Step();
        Input.Release(new Vector2(520, 800));
        Engine.Step();
    }

    /// <summary>The throw animation's event, then the flight until the ball falls through the basket's trigger.</summary>
    void ThrowAndScore(BallController ball, bool score = true)
    {
        // A ball whose model has isIABall set throws on its own, so only the player's ball gets
        // the swipe and the "Throw" animation event sent by hand.
        if (!ball.model.isIABall)
        {
            Swipe();
            ball.model.character.SendMessage("Throw");
            Engine.Step();
        }
        Rigidbody body = ball.model.basketBallView.GetComponent<Rigidbody>();
        // Once the y velocity turns negative, the ball is past the top of its arc.
        Assert.True(Engine.StepUntil(() => body.velocity.y < 0, 200));
        // With score false the basket trigger is never fired, and the tests use that as a missed
        // throw.
        if (score) Find<BasketCollisionController>().SendMessage("OnTriggerExit", ball.model.basketBallView.GetComponent<Collider>());
        Find<CourtColliderController>().SendMessage("OnCollisionEnter", new Collision(ball.model.basketBallView));
        // Returns only once the ball is neither restarting nor throwing, so the next throw starts
        // from a reset ball.
        Assert.True(Engine.StepUntil(() => !ball.restarting && !ball.throwing, 200));
    }

    [Fact]
    public void J10_J12_MatchSetupAndStartPlay()
    {
        Open(0, 1);
        // Checks what Open(0, 1) sets up before play: the ball materials, gravity and force
        // multiplier, the AI delay and trace range, the skybox, the music and the 1-based mission
        // title.
        Assert.Equal("ball_basic_material", Player.model.basketBallView.GetComponent<MeshRenderer>().material.name);
        Assert.Equal(-60f, Player.model.gravity);
        Assert.Equal(0.1f, Player.model.forceXMultiplier);
        Assert.Equal("ball_fire_material", Opponent.model.basketBallView.GetComponent<MeshRenderer>().material.name);
        Assert.Equal(2f, game.model.IAInput.model.delayTime);
        Assert.Equal(new Vector2(-15, 15), game.model.IAInput.model.randomXTrace);
        Assert.Equal("sky2", RenderSettings.skybox.copiedFrom.name);
        Assert.Equal("Level1", Find<MusicController>().musicsSource.clip.name);
        Assert.Equal("Challenge 2", game.model.missionTitle.text);
        Assert.Equal(0, GameSettings.points);
        // After StartPlay the HUD shows 0 to 0 with 30 on the timer, the opponent's AI input and
        // status are active, and the main camera has taken over from the initial one.
        StartPlay();
        Assert.Equal("0", Hud.playerPointsTxt.text);
        Assert.Equal("0", Hud.opponentPointsTxt.text);
        Assert.Equal("30", Hud.timerTxt.text);
        Assert.True(game.model.IAInput.gameObject.activeSelf && Hud.opponentStatus.activeSelf);
        Assert.True(game.model.mainCamera.enabled && !game.model.initialCamera.enabled);
    }

    [Fact]
    public void J11_PowerUpSelection()
    {
        // Kind 1 is bought twice and kind 9 once, so two selection modules appear, in the order 1
        // then 9 that selectedPowerUps shows below.
        Open(0, 1, () => { GameSettings.buyedPowerUps[1] = 2; GameSettings.buyedPowerUps[9] = 1; });
        Transform content = game.model.powerupsSelectionContent;
        Assert.Equal(2, content.childCount);
        var focus = content.GetChild(0).GetComponent<PowerUpSelectionModuleView>();
        var stamina = content.GetChild(1).GetComponent<PowerUpSelectionModuleView>();
        // Selecting a module takes a unit from its shown stock, so x2 becomes x1, and its sprite
        // fills the first selected slot.
        focus.toggle.isOn = true;
        Assert.Equal("x1", focus.quantity.text);
        Assert.Equal(focus.powerup.sprite, game.initialHUD.powerUpsSelected[0].sprite);
        stamina.toggle.isOn = true;
        // Turning the toggle back off leaves the count at x0, and kind 9 stays in the selection.
        stamina.toggle.isOn = false;
        Assert.Equal("x0", stamina.quantity.text);
        Assert.Equal(new[] { 1, 9 }, GameSettings.selectedPowerUps.ToArray());
        // RemovePowerupAt(0) drops the first selected kind and returns its unit: x1 goes back to
        // x2 and the list becomes {9}.
        game.initialHUD.RemovePowerupAt(0);
        Assert.Equal("x2", focus.quantity.text);
        Assert.Equal(new[] { 9 }, GameSettings.selectedPowerUps.ToArray());
    }

    [Fact]
    public void J13_SwipeUpThrowsTowardTheBasket()
    {
        Open(0, 1);
        StartPlay();
        Input.Press(new Vector2(500, 200));
        Engine.Step();
        // Pressing sets isHolding; releasing clears it, sets isThrowing and counts one throw.
        Assert.True(Player.model.character.GetComponent<Animator>().GetBool("isHolding"));
        Input.Release(new Vector2(520, 800));
        Engine.Step();
        Assert.False(Player.model.character.GetComponent<Animator>().GetBool("isHolding"));
        Assert.True(Player.model.character.GetComponent<Animator>().GetBool("isThrowing"));
        Assert.Equal(1, GameSettings.throws);
        // Stamina is read after the release, so the drop checked below happens at the "Throw"
        // event and equals staminaCost.
        float stamina = GameSettings.stamina;
        Player.model.character.SendMessage("Throw");
        Engine.Step();
        Vector3 v = Player.model.basketBallView.GetComponent<Rigidbody>().velocity;
        Assert.True(v.z > 0 && v.y > 0);
        // The swipe's 20-pixel x offset times forceXMultiplier 0.1 gives 2, compared to 3
        // decimals.
        Assert.Equal(20 * 0.1f, v.x, 3);
        Assert.Equal(stamina - Player.model.staminaCost, GameSettings.stamina);
    }

    [Fact]
    public void J14_BasketsScoreAndCombosCount()
    {
        Open(0, 1);
        StartPlay();
        // With the multiplier forced to 2, one basket pays 2 coins, which is also the coin burst's
        // maxCount.
        GameSettings.diffCoinsMultiplier = 2;
        ThrowAndScore(Player);
        Assert.Equal(1, Hud.playerPoints);
        Assert.Equal(2, GameSettings.sessionCurrency);
        Assert.Equal(2, Find<BasketCollisionController>().model.moneyEarned.bursts[0].maxCount);
        Assert.Equal(1, GameSettings.hitThrows);
        Vector3 spawn = Player.model.spawnArea.transform.position;
        Vector3 ball = Player.model.basketBallView.transform.position;
        Assert.InRange(ball.x, spawn.x - 3, spawn.x + 3);
        Assert.InRange(ball.z, spawn.z - 4, spawn.z + 4);
        // After a basket the ball respawns within ±3 in x and ±4 in z of the spawn area, and the
        // multiplier is chosen again from its depth. Distance is the z offset over 4, so an offset
        // of -3 gives -0.75 and multiplier 3, -1 gives -0.25 and multiplier 2, and any offset of 0
        // or more gives 1.
        float distance = (ball.z - spawn.z) / 4;
        Assert.Equal(distance < -0.5f ? 3 : distance < 0 ? 2 : 1, GameSettings.diffCoinsMultiplier);
        // Three more baskets make four in a row, which shows the combo, records a best sequence of
        // 4 and doubles pointsMultiplier.
        for (int i = 0; i < 3; i++) ThrowAndScore(Player);
        Assert.True(Hud.playerStatus.transform.Find("Combo").gameObject.activeSelf);
        Assert.Equal(4, GameSettings.maxComboSequence);
        Assert.Equal(2, Player.model.pointsMultiplier);
        // A miss ends the run: the sequence goes back to 0, the multiplier to 1, and the finished
        // run counts as one combo.
        ThrowAndScore(Player, score: false);
        Assert.Equal(0, GameSettings.comboSequence);
        Assert.Equal(1, Player.model.pointsMultiplier);
        Assert.Equal(1, GameSettings.combos);
    }

    [Fact]
    public void J15_OpponentThrowsAfterItsDelayAndScores()
    {
        Open(0, 1);
        StartPlay();
        // The AI ball must start its own throw within 110 frames of play; ThrowAndScore then skips
        // the swipe because that ball is an isIABall.
        Assert.True(Engine.StepUntil(() => Opponent.throwing, 110));
        ThrowAndScore(Opponent);
        Assert.Equal(1, Hud.opponentPoints);
    }

    void UsePowerUp(int slot)
    {
        // Slots are 1-based here and 0-based in powerUpsButtons.
        Hud.powerUpsButtons[slot - 1].onClick.Invoke();
    }

    [Fact]
    public void J16_PowerUpsApplyForTheirTime()
    {
        // Kinds 1 (two units), 6 and 12 are bought, and all three modules are selected before
        // play, which fills the HUD slots used below.
        Open(0, 1, () => { GameSettings.buyedPowerUps[1] = 2; GameSettings.buyedPowerUps[6] = 1; GameSettings.buyedPowerUps[12] = 1; });
        Transform content = game.model.powerupsSelectionContent;
        for (int i = 0; i < 3; i++) content.GetChild(i).GetComponent<PowerUpSelectionModuleView>().toggle.isOn = true;
        StartPlay();
        // Slot 1 halves forceXMultiplier to 0.05, shows one unit left and counts one use; slot 3
        // then sets the opponent's animation speed to 0.
        UsePowerUp(1);
        Assert.Equal(0.05f, Player.model.forceXMultiplier);
        Assert.Equal("1", Hud.powerUpsButtons[0].transform.Find("RemainingPU").GetComponent<Text>().text);
        Assert.Equal(1, GameSettings.usedPowerups);
        UsePowerUp(3);
        Assert.Equal(0f, Opponent.model.charAnimSpeed);
        // At 4.5 seconds the opponent still has not thrown; one second later both effects have
        // ended and the values are back to 0.1 and 1.
        Engine.StepSeconds(4.5f);
        Assert.False(Opponent.throwing);
        Engine.StepSeconds(1);
        Assert.Equal(0.1f, Player.model.forceXMultiplier);
        Assert.Equal(1f, Opponent.model.charAnimSpeed);
        // Slot 2 makes the next basket worth 3 points, and pointValue reads 1 once that basket has
        // scored.
        UsePowerUp(2);
        ThrowAndScore(Player);
        Assert.Equal(3, Hud.playerPoints);
        Assert.Equal(1, Player.model.pointValue);
    }

    [Fact]
    public void PowerUpsOfEveryOtherKind()
    {
        Open(0, 1);
        StartPlay();
        // Stamina starts at 50, so the 80 checked after the loop is what the stamina kinds add;
        // the bar's width follows the value.
        GameSettings.stamina = 50;
        // Every kind from 0 to 12 except 6. Each is made the only selected kind with one unit, so
        // HUD slot 1 uses it and its stock must fall to 0.
        foreach (int kind in new[] { 1, 0, 2, 3, 4, 5, 7, 8, 9, 10, 12, 11 })
        {
            GameSettings.selectedPowerUps = new System.Collections.Generic.List<int> { kind };
            GameSettings.buyedPowerUps[kind] = 1;
            UsePowerUp(1);
            Engine.Step();
            Assert.Equal(0, GameSettings.buyedPowerUps[kind]);
        }
        Assert.Equal(80f, GameSettings.stamina);
        Assert.Equal(80f, Hud.staminaBar.rectTransform.sizeDelta.x);
        // The combined end state is forceXMultiplier 0, pointsMultiplier 3, opponent animation
        // speed 0.5 and four extra balls. The basket reaches scale 1.5 after 0.6 seconds. After 6
        // more seconds forceXMultiplier and basket scale are back to 0.1 and 1, while the
        // opponent's gravity reads -55.
        Assert.Equal(0f, Player.model.forceXMultiplier);
        Assert.Equal(3, Player.model.pointsMultiplier);
        Assert.Equal(0.5f, Opponent.model.charAnimSpeed);
        Assert.Equal(4, Player.model.extraBasketBalls.Count);
        Engine.StepSeconds(0.6f);
        Assert.Equal(1.5f, game.model.playerBall.model.basket.transform.localScale.x, 2);
        Engine.StepSeconds(6);
        Assert.Equal(0.1f, Player.model.forceXMultiplier);
        Assert.Equal(1f, game.model.playerBall.model.basket.transform.localScale.x, 2);
        Assert.Equal(-55f, Opponent.model.gravity);
    }

    [Fact]
    public void J17_TimeUpGoesToGameOverAndATieExtendsTheTime()
    {
        Open(0, 1);
        StartPlay();
        // Disabling the AI input keeps the opponent from changing the score that is set by hand.
        game.model.IAInput.gameObject.SetActive(false);
        Hud.playerPoints = 2;
        Hud.opponentPoints = 2;
        // A 2 to 2 score at time-up shows the extra-time text instead of the game-over screen. A 3
        // to 1 lead during that extra time then ends the match with finishGameStatus 0 and the
        // input turned off.
        Assert.True(Engine.StepUntil(() => Hud.extraTimeTxt.gameObject.activeSelf, 2000));
        Assert.False(Loaded("GameOverScreen"));
        Hud.playerPoints = 3;
        Hud.opponentPoints = 1;
        Assert.True(Engine.StepUntil(() => Loaded("GameOverScreen"), 1000));
        Assert.Equal(0, GameSettings.finishGameStatus);
        Assert.False(game.model.gameInput.gameObject.activeSelf);
    }

    [Fact]
    public void AnObjectiveReachedEarlyEndsTheMatch()
    {
        // Challenge index 0 of level 0 asks for 2 points (MenuTests J5 checks objectivePoints 2
        // for it), so two baskets end the match within 10 frames while the timer still reads
        // between 20 and 30.
        Open(0, 0);
        StartPlay();
        ThrowAndScore(Player);
        ThrowAndScore(Player);
        Assert.True(Engine.StepUntil(() => Loaded("GameOverScreen"), 10));
        Assert.Equal(0, GameSettings.finishGameStatus);
        Assert.InRange(Hud.timer, 20, 30);
    }

    [Fact]
    public void J18_PauseStopsTimeAndBackGoesToTheMap()
    {
        Open(0, 1);
        StartPlay();
        var pause = Find<PauseController>();
        // CheckPause toggles. The first call pauses with timeScale 0 and shows the mission
        // description, the second resumes at 1 and unloads the pause screen, and the third pauses
        // again for the back-to-menu path.
        pause.CheckPause();
        Engine.Step(2);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Beat the opponent.", Find<PauseScreen>().missionDescription.text);
        pause.CheckPause();
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Loaded("PauseScreen"));
        pause.CheckPause();
        Engine.Step(2);
        Find<PauseScreen>().OnClickBackToMenu();
        Engine.Step(2);
        // Confirming the dialog returns to the map with timeScale back at 1.
        ClickDialog("BotaoSim");
        Engine.Step();
        Assert.Equal("RoadMapScreen", ActiveScene);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// Each row gives the beat-opponent flag, points, sequence, power-ups, difference, player
    /// points, opponent points and expected status. A 3-1 score with difference 2 gives 0, reaching
    /// 2 points gives 1, 5-5 when the opponent must be beaten gives -1, sequence 4 at 0-0 gives -2,
    /// one power-up used gives 1, and 2 points with 1 of 2 power-ups gives 0.
    /// </summary>
    [Theory]
    [InlineData(true, 0, 0, 0, 2, 3, 1, 0)]
    [InlineData(false, 2, 0, 0, 0, 2, 0, 1)]
    [InlineData(true, 5, 0, 0, 0, 5, 5, -1)]
    [InlineData(true, 0, 4, 0, 0, 0, 0, -2)]
    [InlineData(false, 0, 0, 1, 0, 0, 0, 1)]
    [InlineData(false, 2, 0, 2, 0, 2, 0, 0)]
    public void WinningStatusForEachObjective(bool beatOpponent, int points, int sequence, int powerUps, int difference, int player, int opponent, int expected)
    {
        Open(0, 1);
        GameSettings.objectiveWinOpponent = beatOpponent;
        GameSettings.objectivePoints = points;
        GameSettings.objectiveSequence = sequence;
        GameSettings.objectivePowerUps = powerUps;
        GameSettings.objectiveDifference = difference;
        // Fixed for every row: the opponent's combo sequence is 4 and one power-up has been used,
        // which the sequence and power-up rows are compared against.
        GameSettings.opponentComboSequence = 4;
        GameSettings.usedPowerups = 1;
        Hud.playerPoints = player;
        Hud.opponentPoints = opponent;
        Assert.Equal(expected, game.CheckWinningStatus());
    }

    [Fact]
    public void TheInitialVelocityCarriesTheBallThroughTheBasket()
    {
        Open(0, 1);
        var start = new Vector3(2, 1, -9);
        Vector3 basket = Player.model.basket.transform.position;
        Vector3 v = Player.findInitialVelocity(start, basket, 8, 0);
        Vector3 p = start;
        float closest = float.MaxValue;
        // Integrates the flight in 0.001-second steps for 5 seconds (5000 steps), updating
        // velocity before position and applying gravity to y only. It keeps the closest distance
        // to the basket's position, which must fall under 0.05.
        for (float t = 0; t < 5; t += 0.001f)
        {
            v.y += Player.model.gravity * 0.001f;
            p += v * 0.001f;
            closest = Mathf.Min(closest, Vector3.Distance(p, basket));
        }
        Assert.True(closest < 0.05f, "closest " + closest);
    }

}
