/*
 * The rules that the jobs rest on: touches, toggles, animations, sounds, languages, the flood
 * fill and the puzzle pieces.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Lordator.IBooks.Objects;
using Lordator.Models;
using Lordator.XNAEngine;
using Lordator.XNAEngine.Animations;
using Lordator.XNAEngine.Sounds;
using Microsoft.Xna.Framework;
using Xunit;
using static Tests.Device;

namespace Tests
{
    /// <summary>
    /// Most objects are built on the test thread, outside any scene. Tests that need the game's
    /// graphics state, such as the Pixel texture, read RunningGame first so that the game is
    /// started.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Every Update given this time advances the animations by 100 ms.
        /// </summary>
        private static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100));

        /// <summary>
        /// Press does the same as Device.Touch on a single sprite: one Update per point, then one
        /// with no touches to lift the finger.
        /// </summary>
        private static void Press(GameSpriteTouchable sprite, RenderContext context, params Vector2[] points)
        {
            foreach (var point in points)
            {
                context.TouchPositions.Clear();
                context.TouchPositions.Add(point);
                sprite.Update(context);
            }
            context.TouchPositions.Clear();
            sprite.Update(context);
        }

        [Fact]
        public void TouchableClicksOnlyOnATouchThatStartsAndEndsOnIt()
        {
            var _ = RunningGame;
            var sprite = new GameSpriteTouchable(Lordator.XNAEngine.Extensions.Pixel);
            // The sprite covers x 10–110 and y 20–70. The touch at (60,45) gives a PressPoint of
            // ((60−10)/100, (45−20)/50) = (0.5,0.5).
            sprite.Translate(10, 20);
            sprite.Scale(100, 50);
            var events = new List<string>();
            sprite.OnEnter += () => events.Add("enter " + sprite.Touch.PressPoint);
            sprite.OnClick += () => events.Add("click");
            sprite.OnLeave += () => events.Add("leave");
            var context = new RenderContext();

            Press(sprite, context, new Vector2(60, 45));
            Assert.Equal(new[] { "enter " + new Vector2(0.5f, 0.5f), "click" }, events);
            events.Clear();
            // A touch that starts outside and ends on the sprite raises nothing. One that starts
            // on it and ends outside raises enter and leave but no click.
            Press(sprite, context, new Vector2(200, 45), new Vector2(60, 45));
            Assert.Empty(events);
            Press(sprite, context, new Vector2(60, 45), new Vector2(200, 45));
            Assert.Equal(new[] { "enter " + new Vector2(0.5f, 0.5f), "leave" }, events);
        }

        [Fact]
        public void ToggleSwitchesOnATapButNotWhenSetInCode()
        {
            var _ = RunningGame;
            var toggle = new GameToggleButton(null);
            toggle.SetTexure(Lordator.XNAEngine.Extensions.Pixel);
            var switched = 0;
            toggle.Switched += (sender, e) => switched++;
            // Setting IsChecked in code raises no Switched event, but a tap raises it once and
            // flips true to false.
            toggle.IsChecked = true;
            Assert.Equal(0, switched);
            Press(toggle, new RenderContext(), Vector2.Zero);
            Assert.Equal(1, switched);
            Assert.False(toggle.IsChecked);
        }

        [Fact]
        public void FrameAnimationFollowsItsOrderAndLoopsOrStops()
        {
            // The frames follow FramesOrder, not their index: the animation starts at 2, moves one
            // frame per 100 ms update to 0 and 1, and loops back to 2.
            var data = XElement.Parse(@"<Animation FrameInterval=""100"" Frames=""3"" FramesInRow=""2"" FramesOrder=""2,0,1"" IsLooping=""true"" />");
            var context = new RenderContext { GameTime = Frame };
            var looping = new FrameAnimation(data);
            looping.PlayAnimation();
            var frames = new List<int> { looping.CurrentFrame };
            for (var i = 0; i < 3; i++)
            {
                looping.Update(context);
                frames.Add(looping.CurrentFrame);
            }
            Assert.Equal(new[] { 2, 0, 1, 2 }, frames);
            // With 2 frames per row on a 200×100 texture, each frame is 100×50. Frame 2 is row 1,
            // column 0, which gives (0,50,100,50).
            Assert.Equal(new Rectangle(0, 50, 100, 50), looping.GetFrameRect(200, 100));

            data.SetAttributeValue("IsLooping", "false");
            var once = new FrameAnimation(data);
            once.PlayAnimation();
            // Without looping, the animation stops on the last frame in the order, which is 1, not
            // on frame 2.
            for (var i = 0; i < 4; i++) once.Update(context);
            Assert.False(once.IsPlaying);
            Assert.Equal(1, once.CurrentFrame);
        }

        [Fact]
        public void PathAnimationMovesThroughItsPointsToTheLast()
        {
            const string point = @"<Point X=""{0}"" Y=""0"" ScaleX=""{1}"" ScaleY=""1"" Rotation=""0"" Speed=""100"" Effect=""{2}"" />";
            var path = new PathAnimation(XElement.Parse("<Animation>" + string.Format(point, 0, 1, "None") +
                                                        string.Format(point, 20, 3, "FlipHorizontally") +
                                                        string.Format(point, 40, 1, "None") + "</Animation>"));
            var context = new RenderContext { GameTime = Frame };
            path.PlayAnimation();
            // With these points, one 100 ms update lands halfway to the second point: x 10 and
            // scale 2, between 1 and 3. The second point's effect already applies on the way
            // there.
            path.Update(context);
            Assert.Equal(new Vector2(10, 0), path.Position);
            Assert.Equal(2, path.Scale.X, 3);
            Assert.Equal(Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally, path.Effect);
            // Five more updates reach the last point, where the animation stops at x 40.
            for (var i = 0; i < 5; i++) path.Update(context);
            Assert.False(path.IsPlaying);
            Assert.Equal(new Vector2(40, 0), path.Position);
        }

        [Fact]
        public void SoundsOfAListPlayOneAfterAnother()
        {
            // The "unknown" name is skipped, so only the two known sounds play, in order.
            Run(() => SoundsProvider.PlaySounds(new List<string> { "en_hello", "unknown", "en_where" }));
            var played = new List<string> { Run(() => SoundsProvider.QueuedSound) };
            // Each Run is one frame. Only changes of QueuedSound are recorded, and polling ends at
            // null or after 100 frames.
            for (var frame = 0; frame < 100 && played[played.Count - 1] != null; frame++)
            {
                var sound = Run(() => SoundsProvider.QueuedSound);
                if (sound != played[played.Count - 1]) played.Add(sound);
            }
            Assert.Equal(new[] { "en_hello", "en_where", null }, played);
        }

        [Fact]
        public void LanguageFallsBackToEnglishAndSwitchesTheStrings()
        {
            // A language without strings falls back to "en", and a culture name is cut to its
            // two-letter code.
            var model = new ResourceModel { CurrentLanguage = "fr-FR" };
            Assert.Equal("en", model.CurrentLanguage);
            Assert.Equal("en_hello", model.GetString("helloSound"));
            model.CurrentLanguage = "ru-RU";
            Assert.Equal("ru", model.CurrentLanguage);
            Assert.Equal("ru_hello", model.GetString("helloSound"));
            // GetSum adds the three colour channels without alpha: 0 + 156 + 214 = 370.
            Assert.Equal(370, Color.FromNonPremultiplied(0, 156, 214, 255).GetSum());
        }

        [Fact]
        public void FloodFillFillsTheTouchedAreaWithinTheToleranceOnly()
        {
            var a = new Color(100, 100, 100);
            var near = new Color(110, 110, 104);
            var other = new Color(200, 200, 200);
            var pixels = new[]
            {
                a, a, other,
                near, other, a,
            };
            // The grid is indexed [x, y], so grid[0,1] is the first pixel of the second row.
            var grid = FloodFill.ConvertTo2DArray(pixels, 3, 2);
            Assert.Equal(near, grid[0, 1]);
            Assert.Equal(pixels, FloodFill.ConvertTo1DArray(grid));
            // The fill starts at (1,0) and spreads to (0,0) and to the near colour at (0,1). The a
            // at (2,1) keeps its colour because both of its neighbours are other.
            var filled = FloodFill.ConvertTo1DArray(FloodFill.FloodFillToPoint(grid, new Vector2(1, 0), Color.Red));
            Assert.Equal(new[] { Color.Red, Color.Red, other, Color.Red, other, a }, filled);
        }

        [Fact]
        public void PuzzlePieceNearItsPlaceIsPlacedAndOneFarAwayGoesBack()
        {
            // Offset is the piece's place and WaitPosition is where it goes back to.
            var piece = new PuzzlePiece(null) { Offset = new Vector2(256, 0), WaitPosition = new Vector2(1050, 40) };
            var results = new List<string>();
            piece.Placed += (sender, e) => results.Add("placed");
            piece.Wrong += (sender, e) => results.Add("wrong");
            piece.Translate(400, 100);
            // At (400,100) the piece is far from its place, so it returns to WaitPosition and
            // raises Wrong.
            piece.CheckPosition();
            Assert.Equal(new Vector2(1050, 40), piece.Position);
            piece.Translate(290, 30);
            // At (290,30) the piece is 34 and 30 units off its place, so it snaps onto Offset and
            // raises Placed.
            piece.CheckPosition();
            Assert.Equal(new Vector2(256, 0), piece.Position);
            Assert.Equal(new[] { "wrong", "placed" }, results);
        }
    }
}
