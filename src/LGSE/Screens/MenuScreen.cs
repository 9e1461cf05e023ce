/*
 * Runs a vertical menu for the controlling player. Subclasses fill MenuEntries. HandleInput turns
 * pad presses into a wrapping selection index, a call to OnSelectEntry on the chosen entry, or
 * OnCancel. Draw lays out the title, the entries and the selected entry's help text. The index
 * selectedEntry is the only state that input and drawing share, and every place that reads it
 * first checks for an empty list. LoadContent must run before the first up or down press, because
 * MoveSelection plays menuSwoosh.
 */
using System;
using System.Collections.Generic;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LGSE.Screens
{
    /// <summary>
    /// A screen with a title and a list of entries picked with the pad.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        readonly string title;
        readonly List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Index into menuEntries of the highlighted entry. It starts at 0, and MoveSelection's
        /// modulo keeps it within 0..Count-1.
        /// </summary>
        int selectedEntry;

        /// <summary>
        /// Played when the selection moves.
        /// </summary>
        protected SoundEffect menuSwoosh;

        protected MenuScreen(string title)
        {
            this.title = title;
            // These half-second transitions drive TransitionPosition and TransitionAlpha, which
            // Draw uses for the slide and the fade.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Subclasses add entries through this list. Its order is the on-screen order and the order
        /// that up and down step through.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        public override void LoadContent()
        {
            menuSwoosh = ScreenManager.Game.Content.Load<SoundEffect>("Menu/menuSwoosh");
        }

        /// <summary>
        /// Up and down move the selection, wrapping at the ends; select raises the entry's
        /// Selected; cancel calls OnCancel.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            // Up and down are checked separately. Pressing both in one frame moves -1 and then +1,
            // which ends on the same entry after two swooshes.
            if (input.IsNewButtonPress(Buttons.DPadUp, ControllingPlayer) ||
                input.IsNewButtonPress(Buttons.LeftThumbstickUp, ControllingPlayer))
            {
                MoveSelection(-1);
            }
            if (input.IsNewButtonPress(Buttons.DPadDown, ControllingPlayer) ||
                input.IsNewButtonPress(Buttons.LeftThumbstickDown, ControllingPlayer))
            {
                MoveSelection(1);
            }

            PlayerIndex playerIndex;
            // Select is checked before cancel, so a frame with both presses only selects.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (menuEntries.Count > 0)
                    menuEntries[selectedEntry].OnSelectEntry(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        void MoveSelection(int step)
        {
            if (menuEntries.Count == 0)
                return;
            // Count is added before the modulo because C#'s % keeps the sign of the left operand.
            // With 3 entries, up from 0 gives (0 - 1 + 3) % 3 = 2, wrapping to the last entry.
            // Down from 2 gives (2 + 1 + 3) % 3 = 0, wrapping to the first.
            selectedEntry = (selectedEntry + step + menuEntries.Count) % menuEntries.Count;
            menuSwoosh.Play();
        }

        /// <summary>
        /// By default cancel closes the menu. Subclasses override this to do something else on
        /// cancel.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Title and entries on the left, the selected entry in yellow, and its help centred
        /// below on a dark box. The menu slides in from the left and out to the right.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Squaring TransitionPosition eases the slide. At 0.5, slide is 0.25, so x is 100 - 64
            // = 36 while transitioning on and 100 + 128 = 228 otherwise. At 0, both cases give x =
            // 100.
            float slide = TransitionPosition * TransitionPosition;
            float x = 100 + (ScreenState == ScreenState.TransitionOn ? -256 * slide : 512 * slide);

            spriteBatch.Begin();

            if (title.Length > 0)
            {
                spriteBatch.DrawString(font, title, new Vector2(x, 80), Fade(Color.White), 0,
                                       Vector2.Zero, 1.25f, SpriteEffects.None, 0);
            }

            Vector2 position = new Vector2(x, 150);
            for (int i = 0; i < menuEntries.Count; i++)
            {
                spriteBatch.DrawString(font, menuEntries[i].Text, position,
                                       Fade(i == selectedEntry ? Color.Yellow : Color.White));
                position.Y += font.LineSpacing;
            }

            // With no entries there is no help to read, so selectedEntry is never used as an index
            // on an empty list.
            string help = menuEntries.Count > 0 ? menuEntries[selectedEntry].Help : null;
            if (!string.IsNullOrEmpty(help))
            {
                SpriteFont helpFont = ScreenManager.HelpFont;
                Vector2 size = helpFont.MeasureString(help);
                // The help text is centred on x = 640 at a fixed y of 540. Its measured width sets
                // the left edge, so a 200-wide help string starts at x = 540.
                Vector2 helpPosition = new Vector2(640 - size.X / 2, 540);
                // The box pads the help text by 20 on each side and by 10 above and below. Its
                // alpha is TransitionAlpha scaled to at most 100 of 255, so the box stays
                // see-through and fades with the screen.
                spriteBatch.Draw(ScreenManager.BlankTexture,
                                 new Rectangle((int)helpPosition.X - 20, (int)helpPosition.Y - 10, (int)size.X + 40, (int)size.Y + 20),
                                 new Color(0, 0, 0, (byte)(TransitionAlpha * 100 / 255)));
                spriteBatch.DrawString(helpFont, help, helpPosition, Fade(Color.White));
            }

            spriteBatch.End();
        }

        Color Fade(Color color)
        {
            // Keeps the colour's RGB and replaces its alpha with TransitionAlpha, so every entry
            // and the title fade together during transitions.
            return new Color(color.R, color.G, color.B, TransitionAlpha);
        }
    }
}
