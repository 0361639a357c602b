// Stand-in for the I2.Loc generated ScriptLocalization: each property returns the translation of the term of the same name.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Game_BouncyBoy => LocalizationManager.GetTranslation(nameof(Game_BouncyBoy));

        public static string Game_CoinAmount_Requirement => LocalizationManager.GetTranslation(nameof(Game_CoinAmount_Requirement));

        public static string Game_Congratulations => LocalizationManager.GetTranslation(nameof(Game_Congratulations));

        public static string Game_Finish_Desc => LocalizationManager.GetTranslation(nameof(Game_Finish_Desc));

        public static string Game_Loading_Title => LocalizationManager.GetTranslation(nameof(Game_Loading_Title));

        public static string Game_Reset_Progress => LocalizationManager.GetTranslation(nameof(Game_Reset_Progress));

        public static string Game_Reset_Progress_ExtraCheck => LocalizationManager.GetTranslation(nameof(Game_Reset_Progress_ExtraCheck));

        public static string Game_Tutorial_DoubleJump => LocalizationManager.GetTranslation(nameof(Game_Tutorial_DoubleJump));

        public static string Game_Tutorial_DoubleJump_Desc => LocalizationManager.GetTranslation(nameof(Game_Tutorial_DoubleJump_Desc));

        public static string Game_Tutorial_FlashPan => LocalizationManager.GetTranslation(nameof(Game_Tutorial_FlashPan));

        public static string Game_Tutorial_LeftThumb => LocalizationManager.GetTranslation(nameof(Game_Tutorial_LeftThumb));

        public static string Game_Tutorial_LeftTumb_Slide => LocalizationManager.GetTranslation(nameof(Game_Tutorial_LeftTumb_Slide));

        public static string Game_Tutorial_RightTumb_Slide => LocalizationManager.GetTranslation(nameof(Game_Tutorial_RightTumb_Slide));

        public static string Game_Tutorial_SuperSpeed => LocalizationManager.GetTranslation(nameof(Game_Tutorial_SuperSpeed));

        public static string Game_Tutorial_SuperSpeed_Desc => LocalizationManager.GetTranslation(nameof(Game_Tutorial_SuperSpeed_Desc));

        public static string Game_Tutorial_UpInTheAir => LocalizationManager.GetTranslation(nameof(Game_Tutorial_UpInTheAir));

        public static string Game_Tutorial_WallJump => LocalizationManager.GetTranslation(nameof(Game_Tutorial_WallJump));

        public static string Game_Tutorial_WallJump_Desc => LocalizationManager.GetTranslation(nameof(Game_Tutorial_WallJump_Desc));
    }
}
