using System;
using System.Collections.Generic;
using BezierSolution;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UnityPlayer
{
    /// <summary>The board's prefabs: the pooled tabs, tokens and effects, and the level prefabs Resources loads.</summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Creates the board pools of a scene: "BoardItems" holds Tab, Token and the effects; any
        /// other name (the editor's "BoardItemsEditor") holds Tab and Token.
        /// </summary>
        public static void BoardPools(params string[] poolNames)
        {
            foreach (var poolName in poolNames)
            {
                var prefabs = new List<GameObject> { TabPrefab(), TokenPrefab() };
                if (poolName == "BoardItems") prefabs.AddRange(Effects());
                PoolManager.Create(poolName, prefabs.ToArray());
            }
        }

        /// <summary>The level prefabs Resources loads: backgrounds, the goal counter, the editor's load and save buttons.</summary>
        static void LevelPrefabs()
        {
            for (int i = 1; i <= 8; i++)
                Resources.Register("Prefabs/Backgrounds/bk" + i, Prefab("bk" + i, bk => Add<ParticleSystem>("Particles", bk.transform), typeof(SpriteRenderer)));
            Resources.Register("Prefabs/Level/LevelGoal", Prefab("LevelGoal", go =>
            {
                var goal = go.GetComponent<LevelGoal>();
                goal.Image = Add<Image>("Image", goal);
                goal.labelQtde = Add<TextMeshProUGUI>("labelQtde", goal);
                goal.Completed = Add<Image>("Completed", goal);
            }, typeof(LevelGoal)));
            Resources.Register("btLoadLevel", Prefab("btLoadLevel", go => SaveLoadButton(go, go.GetComponent<ButtonSaveLoad>().LoadLevel), typeof(ButtonSaveLoad), typeof(Button), typeof(Image)));
            Resources.Register("btSaveLevel", Prefab("btSaveLevel", go => SaveLoadButton(go, go.GetComponent<ButtonSaveLoad>().SaveOk), typeof(ButtonSaveLoad), typeof(Button)));
        }

        static void SaveLoadButton(GameObject go, UnityEngine.Events.UnityAction call)
        {
            go.GetComponent<Button>().onClick.AddPersistentListener(call);
            Add<TextMeshProUGUI>("label", go.transform);
        }

        /// <summary>A prefab asset: an object with these components, then whatever build adds.</summary>
        static GameObject Prefab(string name, Action<GameObject> build, params Type[] components) => Engine.Asset(() =>
        {
            var go = new GameObject(name, components);
            build?.Invoke(go);
            return go;
        });

        /// <summary>
        /// A tab: its collider on the root (on in the editor only); the overlays are children of
        /// the root, each portal's number on its portal sprite, the rest blank.
        /// </summary>
        static GameObject TabPrefab() => Prefab("Tab", go =>
        {
            var tab = go.GetComponent<BoardTab>();
            tab.PortalINSprite = Add<SpriteRenderer>("PortalINSprite", tab);
            tab.PortalInLabel = Add<TextMeshPro>("PortalInLabel", tab.PortalINSprite);
            tab.PortalOUTSprite = Add<SpriteRenderer>("PortalOUTSprite", tab);
            tab.PortalOUTLabel = Add<TextMeshPro>("PortalOUTLabel", tab.PortalOUTSprite);
        }, typeof(BoardTab), typeof(BoxCollider2D));

        /// <summary>A token, tagged "Token", with its collider and selection effect on the root and the key's glow as the key's child 0.</summary>
        static GameObject TokenPrefab() => Prefab("Token", go =>
        {
            go.tag = "Token";
            var token = go.GetComponent<Token>();
            token.BoxCollider2D = go.GetComponent<BoxCollider2D>();
            token.tokenSprite = Add<SpriteRenderer>("tokenSprite", token);
            token.TokenSpritePowerUpAnimation = token.tokenSprite.gameObject.AddComponent<TokenPowerUpAnimation>();
            go.GetComponent<TokenSelecionadoEffect>().ObjectToScale = token.tokenSprite.gameObject;
            token.Key = Add<SpriteRenderer>("Key", token);
            Add<SpriteRenderer>("KeyGlow", token.Key);
        }, typeof(Token), typeof(BoxCollider2D), typeof(TokenSelecionadoEffect));

        static IEnumerable<GameObject> Effects()
        {
            foreach (var name in new[] { "BoardExplosion", "BombParticleExplode", "HammerParticle", "WaterBubbleExplode", "box_break",
                "chain_break", "ice_break", "moss_break", "earth_particle", "lavaparticle", "rock_break", "rock_break_big" })
                yield return Prefab(name, null, typeof(ParticleSystem));
            yield return Prefab("BombParticle", null, typeof(BombParticle), typeof(ParticleSystem));
            yield return Prefab("WandParticle", null, typeof(BombParticle), typeof(ParticleSystem));
            yield return Prefab("TokenMatchEffect", null, typeof(TokenMatchScript), typeof(ParticleSystem));
            yield return Prefab("KeyFound", null, typeof(SpriteRenderer));
            yield return Prefab("GoldTokenFound", null, typeof(SpriteRenderer), typeof(GoldTokenFound));
            yield return Prefab("BonusPowerUp", null, typeof(SpriteRenderer), typeof(BonusPowerUp));
            yield return Prefab("DiamondBonus", null, typeof(SpriteRenderer), typeof(DiamondBonus));
            yield return Prefab("GoldNuggetFound", null, typeof(SpriteRenderer), typeof(GoldNuggetFound));
            yield return Prefab("LevelItemFound", null, typeof(LevelItemFound));
            yield return Prefab("CoinUse", null, typeof(CoinUse));
            yield return Prefab("DiamondUse", null, typeof(DiamondUse));
            yield return Prefab("prefab_score", go =>
            {
                var score = go.GetComponent<ScoreEffect>();
                score.label = Add<TextMeshPro>("label", score);
                score.label.gameObject.AddComponent<Renderer>();
                score.labelMultiplier = Add<TextMeshPro>("labelMultiplier", score);
                score.labelMultiplier.gameObject.AddComponent<Renderer>();
            }, typeof(ScoreEffect));
            yield return Prefab("prefab_coinbonus", go =>
            {
                var coin = go.GetComponent<CoinBonus>();
                coin.BezierWalkerWithTime = Walker(coin, out coin.Origem, out coin.Destiny, coin.Some);
                coin.SpriteRenderer = Add<SpriteRenderer>("SpriteRenderer", coin.BezierWalkerWithTime);
                coin.label = Add<TextMeshPro>("label", coin.BezierWalkerWithTime);
            }, typeof(CoinBonus));
            yield return Prefab("ObjectiveSpriteEffect", go =>
            {
                var effect = go.GetComponent<ObjectiveSpriteEffect>();
                effect.BezierWalkerWithTime = Walker(effect, out effect.Origem, out effect.Destiny, effect.Kill);
                effect.SpriteRenderer = Add<SpriteRenderer>("SpriteRenderer", effect.BezierWalkerWithTime);
            }, typeof(ObjectiveSpriteEffect));
        }

        /// <summary>A walker and the two points of its path, beside it; the end of the path calls completed.</summary>
        static BezierWalkerWithTime Walker(Component owner, out BezierPoint origin, out BezierPoint destiny, UnityEngine.Events.UnityAction completed)
        {
            var walker = Add<BezierWalkerWithTime>("Walker", owner);
            walker.onPathCompleted.AddPersistentListener(completed);
            origin = Add<BezierPoint>("Origem", owner);
            destiny = Add<BezierPoint>("Destiny", owner);
            return walker;
        }
    }
}
