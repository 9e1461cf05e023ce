/*
 * Pushed by FireplaceScreen for the closer view; it has no entries and only undoes that move when
 * cancelled.
 */
namespace myChristmas
{
    using LGSE;
    using LGSE.Helpers;
    using LGSE.ScreenManager;
    using LGSE.Screens;
    using Microsoft.Xna.Framework;

    class FireplaceZoomScreen : MenuScreen
    {
        #region Constructor

        public FireplaceZoomScreen()
            : base("")
        {
        }

        #endregion

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            Main.isMenuActive = false;
            // The camera target is set back before base.OnCancel runs.
            Main.Camera.SetTarget(new Vector3(0.154f, 0.917f, 1.202f), new Vector3(0f, 0.1f, -0.994f));
            base.OnCancel(playerIndex);
        }
    }


}
