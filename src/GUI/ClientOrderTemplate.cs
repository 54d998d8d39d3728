/*
 * Order entry templates to choose from: Standart, pro, bracket or repo.
 */
namespace GUI
{
    public enum ClientOrderTemplate
    {
        Standart,
        Pro,
        Bracket,
        Repo
    }
}
