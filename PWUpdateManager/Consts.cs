/*
 * Constants naming the add-in's id and a settings key.
 */
namespace PWUpdateManager
{
    class Consts
    {
        public const string CADDIN_ID = "{844C0D35-2232-4661-8AC1-6B03A5965A12}";
        public const string CREG_SETTINGS = "Settings";
    }
}
