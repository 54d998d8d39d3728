/*
 * Items exposing own and parent ids, names, selectability and a coordinate hit test.
 */
namespace GUI.MAT.Helper
{
	public interface IParentChild
    {
		int Id { get; }
		int ParentId { get; }
		string Name { get; }
		string FullName { get; }
		bool CanSelect { get; }
		bool ClickContains(int x, int y);
    }
} 
