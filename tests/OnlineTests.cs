/*
 * Exercises the online duel scene and the challenge overlay end to end through the GameTest
 * harness. Each test loads a scene, drives it with Host clicks and drags, advances time with
 * Engine.Step, then checks scene objects, texts and the shared log. HostAndJoin is the setup for
 * most of the networked tests: this device hosts the match and then joins the opponent. Net looks
 * up the spawned network players by their clone names. Timer_K.connectedTwoPlayer is static state
 * set before hosting, so each test decides whether the joined client reports ready. The later
 * tests cover the invitation canvas in MainMenu and level1, and the invited player's round in
 * Main.
 */
using System.Linq;
using Assets.All_Scripts;
using UnityEngine;
using UnityEngine.Networking.Match;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : GameTest
{
    /// <summary>Scene "Online": this device hosts (Canvas/Match), then the other device finds and joins the match.</summary>
    void HostAndJoin(bool ready = true)
    {
        Load("Online");
        // Not ready: as after an earlier match of this scene, the joined client sends no ready and stays in the lobby.
        Timer_K.connectedTwoPlayer = !ready;
        // The clicks go in this order because the match has to exist before Canvas/Opponent can
        // find and join it. Each 0.1 s step gives that action a frame to finish before the next
        // one.
        Host.Click("Canvas/Match");
        Engine.Step(0.1f);
        Host.Click("Canvas/Opponent");
        Engine.Step(0.1f);
    }

    /// <summary>
    /// Instantiated prefabs carry the "(Clone)" suffix, so this finds the spawned copy of the named
    /// network prefab. GameObject.Find returns null while none exists.
    /// </summary>
    static GameObject Net(string name) { return GameObject.Find(name + "(Clone)"); }

    [Fact]
    public void OnlineDuelHostJoinThrowKillScoreRespawnAndTimeUpWinner()
    {
        HostAndJoin();
        Assert.NotNull(Net("Player_One_Net"));
        GameObject two = Net("Player_Two_Net");
        Assert.True(GameObject.Find("Canvas/Clock").GetComponent<Text>().enabled);
        // On this device both values are negative after the join. The second kill below checks the
        // camera again to show the flipped view survives a respawn.
        Assert.True(Camera.main.orthographicSize < 0f && two.transform.localScale.y < 0f);

        // 3.2 s covers the loading screen. By then Canvas/Loading is inactive and player two
        // stands at y ≈ -0.67.
        Engine.Step(3.2f);
        Assert.Equal("Canvas/Loading: not active", Text("Canvas/Loading"));
        Assert.Equal(-0.67f, two.transform.position.y, 2);
        // The drag from (500, 400) to (700, 358) over half a second throws player one's axe. After
        // 0.7 s that axe (player field 1) sits under player two, and the score reads 1 to 0.
        Host.Drag(new Vector2(500f, 400f), new Vector2(700f, 358f), 0.5f);
        Engine.Step(0.7f);
        Assert.Equal(1, two.GetComponentsInChildren<AxeController_Net>().Single().player);
        Assert.Equal("1", Text("Canvas/ScoreOne"));
        Assert.Equal("0", Text("Canvas/ScoreTwo"));

        // After 2.5 s the killed player two is destroyed, so Unity's overloaded equality makes the
        // stale reference compare false, while a fresh clone has already spawned.
        Engine.Step(2.5f);
        Assert.False(two);
        Assert.NotNull(Net("Player_Two_Net"));
        // The same drag kills the respawned player two: the view stays flipped.
        Host.Drag(new Vector2(500f, 400f), new Vector2(700f, 358f), 0.5f);
        Engine.Step(3.2f);
        Assert.Equal("2", Text("Canvas/ScoreOne"));
        Assert.True(Camera.main.orthographicSize < 0f);

        // 12.8 s more runs the match clock out and shows player one's winner banner. 5 s after
        // that the game-over text appears.
        Engine.Step(12.8f);
        Assert.True(GameObject.Find("Canvas/WinnerOne"));
        Engine.Step(5f);
        Assert.Equal("You Won!", Text("Canvas/GameOver/Text"));
        // Both managers know the match started: the client plays past the lobby's timeout.
        Engine.Step(13f);
        Assert.DoesNotContain("Join game timeout", log);
        // The opponent's state comes from Host.Show. Staying PLAYING_AS_CLIENT with no EnemyLeft
        // banner means the client was not dropped after the match ended.
        Assert.Equal("PLAYING_AS_CLIENT", Host.Show("Opponent", "state"));
        Assert.False(GameObject.Find("Canvas/EnemyLeft"));
    }

    [Fact]
    public void ATapBeforeTheAxeIsBackThrowsNothingAndAnAxeSticksInASurvivingBlock()
    {
        HostAndJoin();
        Engine.Step(3.2f);
        // This block is built at runtime with the "block" tag, 5 hp and a tall 2 × 60 collider, so
        // it lies across the throw's path.
        DestructBlock block = Host.Add<DestructBlock>("block");
        block.tag = "block";
        block.hp_block = 5f;
        block.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2f, 60f);
        Host.Drag(new Vector2(500f, 400f), new Vector2(700f, 358f), 0.5f);
        Engine.Step(0.25f);
        // Thrown again while the axe is still flying: no second axe.
        Host.Drag(new Vector2(500f, 400f), new Vector2(700f, 358f), 0.1f);
        Engine.Step(1f);
        // Single fails if the second tap spawned a second player-1 axe. The parent check shows the
        // one axe stuck in the block.
        Assert.Equal(block.transform, Object.FindObjectsOfType<AxeController_Net>().Single(a => a.player == 1).transform.parent);
    }

    [Fact]
    public void StartingTheGameReplacesTheJoinedPlayerOnTheServer()
    {
        HostAndJoin();
        // The joined device's lobby player hears the start: the server gives that device its new player.
        GameObject two = Net("Player_Two_Net");
        // A PlayerAuthorization with playerId 2 on the joined player acts as its lobby player.
        // Invoking RpcStartGame after a frame makes the server destroy the old player two and
        // spawn a locally owned replacement.
        PlayerAuthorization lobby = two.AddComponent<PlayerAuthorization>();
        lobby.playerId = 2;
        Engine.Step(0.1f);
        lobby.Invoke("RpcStartGame", 0f);
        Engine.Step(0.1f);
        Assert.False(two);
        Assert.True(Net("Player_Two_Net").GetComponent<AimingVikingsPlayerOne_Net>().isLocalPlayer);
    }

    [Fact]
    public void OpponentLeavingDuringTheMatchMakesTheHostDropItAndGoToTheDisconnectedScene()
    {
        HostAndJoin();
        // The state change is logged at the click itself. One 0.1 s step later the host has
        // emptied NetworkMatch.matches and loaded MainMenu.
        Host.Click("Canvas/OpponentDisconnect");
        Assert.Contains("Transitioning from PLAYING_AS_HOST to CLIENT_DISCONNECTED_IN_GAME", log);
        Assert.Equal("DISCONNECTED", Host.Show("Opponent", "state"));
        Engine.Step(0.1f);
        Assert.Empty(NetworkMatch.matches);
        Assert.Equal("MainMenu", Engine.ActiveScene);
    }

    [Fact]
    public void JoinedLobbyThatTimesOutDropsTheMatchAndLooksForANewOne()
    {
        HostAndJoin(false);
        // The client sends no ready and waits in the lobby. 41 s passes the join timeout, so the
        // match is blacklisted and skipped on the next search, which leaves 2 matches in the list.
        Engine.Step(41f);
        Assert.Contains("Join game timeout", log);
        Assert.Contains(log, l => l.StartsWith("Skipping blacklisted match"));
        Assert.Equal(2, NetworkMatch.matches.Count);
    }

    [Fact]
    public void JoinedLobbyWithFewerThanTwoPlayersDropsTheMatchAndLooksForANewOne()
    {
        HostAndJoin(false);
        // Destroying player one leaves the lobby with a single player. Within 5.1 s no timeout is
        // logged, yet the match is still dropped and skipped.
        Object.Destroy(Net("Player_One_Net"));
        Engine.Step(5.1f);
        Assert.DoesNotContain("Join game timeout", log);
        Assert.Contains(log, l => l.StartsWith("Skipping blacklisted match"));
        Assert.Equal(2, NetworkMatch.matches.Count);
    }

    [Fact]
    public void BothNetVikingsWearTheSavedHelmet()
    {
        // The static helmet id is set before hosting so both spawned vikings read it. Each helmet
        // must hang under a "head" transform, and its DetectPlayer id must match its player, 1 or
        // 2.
        PlayerInventory.current_helmet_id = 3;
        HostAndJoin();
        Engine.Step(0.1f);
        foreach (string name in new[] { "Player_One_Net", "Player_Two_Net" })
        {
            HelmetController helmet = Net(name).GetComponentInChildren<HelmetController>();
            Assert.Equal("head", helmet.transform.parent.name);
            Assert.Equal(name == "Player_One_Net" ? 1 : 2, helmet.GetComponent<DetectPlayer>().IdPlayer);
        }
    }

    [Fact]
    public void PlayManagersAlsoHostAndJoin()
    {
        Load("Online");
        // Two Play components on the host run the same flow as the canvas buttons: the first
        // play() creates the match and the second joins it, with a frame between them.
        Play host = Host.Add<Play>("PlayHost"), joiner = Host.Add<Play>("PlayJoiner");
        Engine.Step(0.1f);
        host.play();
        Engine.Step(0.1f);
        joiner.play();
        Engine.Step(0.1f);
        Assert.Contains("Match Created", log);
        Assert.Contains("Match Joined", log);
        Assert.NotNull(Net("Player_One_Net"));
        // The joined player two needs its spear_bullet assigned, or it would have nothing to
        // throw.
        Assert.NotNull(Net("Player_Two_Net").GetComponent<AimingVikingsPlayerOne_Net>().spear_bullet);
    }

    // The challenge overlay of every scene.

    [Fact]
    public void AcceptingANamedChallengeLoadsMainWithTheInvitationFlags()
    {
        // The invitation flag enables the overlay. The 15-character name is cut to its first 9
        // characters plus "...", and after 0.3 s the panel has slid to local position zero.
        GlobalVariables.SetBool("invitation", true);
        Load("MainMenu");
        Canvas_Invitation_Controller.Instance.Show_Canvas_invitation(true, "PlayerNameLong1");
        Engine.Step(0.3f);
        Assert.Equal("PlayerNam... challenges you!", Text("Canvas_Invitation/Panel_1/Text"));
        Assert.Equal(Vector3.zero, GameObject.Find("Canvas_Invitation/Panel_1").transform.localPosition);

        // Play loads Main with both invitation flags set on Status_Scene. Exactly one controller
        // exists afterwards, so the new scene does not duplicate the overlay.
        Host.Click("Canvas_Invitation/Panel_1/Play");
        Assert.Equal("Main", Engine.ActiveScene);
        Assert.True(Status_Scene.Inst.status_order_invitation && Status_Scene.Inst.status_create_inv_native_rezult);
        Assert.Single(Object.FindObjectsOfType<Canvas_Invitation_Controller>());
        // The invited match's hub is up: the wait plate and blocker are gone.
        Assert.False(GameObject.Find("Canvas_Invitation/Wait") || GameObject.Find("Canvas_Invitation/Blocker"));
    }

    [Fact]
    public void WithInvitationsOnInTheSettingsTheInvitationsCountShowsAndLoadsMain()
    {
        Load("MainMenu");
        // With the invitation setting off, Test and More leave both panels parked at y 1000.
        // Toggling Invitation in the settings turns it on, so More then brings up the count panel.
        Host.Click("Canvas_Invitation/Test");
        Host.Click("Canvas_Invitation/More");
        Engine.Step(0.3f);
        Assert.Equal(new Vector3(0f, 1000f, 0f), GameObject.Find("Canvas_Invitation/Panel_1").transform.localPosition);
        Assert.Equal(new Vector3(0f, 1000f, 0f), GameObject.Find("Canvas_Invitation/Panel_2").transform.localPosition);

        Host.Click("Canvas/MainPanel/Settings");
        Host.Click("Canvas/SettingsPanel/Invitation");
        Host.Click("Canvas_Invitation/More");
        Engine.Step(0.3f);
        Assert.Equal("You have 3 invitations!", Text("Canvas_Invitation/Panel_2/Text"));
        Host.Click("Canvas_Invitation/Panel_2/Show");
        Engine.Step(0.3f);
        Assert.Equal("Main", Engine.ActiveScene);
    }

    [Fact]
    public void AChallengePausesLevel1AndClosingEitherPanelResumesIt()
    {
        GlobalVariables.SetBool("invitation", true);
        Load("MainMenu");
        Load("level1");
        Host.Click("Canvas_Invitation/Test");
        Engine.Step(1.2f);
        // The pause lands only after a delay, so 1.2 s is stepped before checking the time scale
        // of 0. Close resumes at once, without a step.
        Assert.True(PauseGame.instance.isPaused);
        Assert.Equal(0f, Time.timeScale);
        Host.Click("Canvas_Invitation/Panel_1/Close");
        Assert.False(PauseGame.instance.isPaused);
        Assert.Equal(1f, Time.timeScale);

        // With a count of 0 the count panel shows the "a lot of invitations" text and pauses the
        // level too. Its Close resumes only within the following 1.5 s step.
        Canvas_Invitation_Controller.Instance.Show_More_invitation(true, 0);
        Engine.Step(1.2f);
        Assert.Equal("You have a lot of invitations!", Text("Canvas_Invitation/Panel_2/Text"));
        Assert.Equal(0f, Time.timeScale);
        Host.Click("Canvas_Invitation/Panel_2/Close");
        Engine.Step(1.5f);
        Assert.False(PauseGame.instance.isPaused);
        Assert.Equal(1f, Time.timeScale);

        // Closed before the pause's delay: the pending freeze is cancelled.
        Host.Click("Canvas_Invitation/Test");
        Host.Click("Canvas_Invitation/Panel_1/Close");
        Engine.Step(1.5f);
        Assert.Equal(1f, Time.timeScale);

        // A count arriving while the challenge is up hides the panels and resumes the level.
        Host.Click("Canvas_Invitation/Test");
        Engine.Step(1.2f);
        Host.Click("Canvas_Invitation/More");
        Engine.Step(1.2f);
        Assert.False(PauseGame.instance.isPaused);
        Assert.Equal(1f, Time.timeScale);
    }

    // The invited match's player in "Main".

    [Fact]
    public void InvitedPlayerLosesLivesDiesScoresAndTheOpponentResetsTheRound()
    {
        Load("Main");
        Slider lives = GameObject.Find("Canvas/Lives").GetComponent<Slider>();
        PlayerHP player = PlayerHP.Instance;
        // Each Opponent/Hit halves the lives slider, 1 → 0.5 → 0. Kill then scores one for
        // ScoreOne, releases the player's ragdoll (body not kinematic, rotations free) and resets
        // hp to 4 and the slider to full.
        Host.Click("Opponent/Hit");
        Assert.Equal(0.5f, lives.value);
        Host.Click("Opponent/Hit");
        Assert.Equal(0f, lives.value);

        Host.Click("Opponent/Kill");
        Assert.Equal("1", Text("Canvas/ScoreOne"));
        Assert.False(player.body_rgd.isKinematic);
        Assert.All(player.rgd_bodies, b => Assert.False(b.freezeRotation));
        Assert.Equal(4f, player.hp);
        Assert.Equal(1f, lives.value);
    }
}
