namespace SELRABEX.Common.DataStructures {
  /// <summary>
  /// Некоторые Extension-операции над CommandType
  /// </summary>
  public static class CommandTypeHelpers {
    /// <summary>
    /// Вычисляет идентификатор базового типа
    /// </summary>
    /// <param name="commandType">Тип</param>
    /// <returns>Те же самые типы, кроме комбинированных</returns>
    public static CommandType AsBaseCommandType(this CommandType commandType) {
      // Combined phone and margin-call variants collapse to plain NEW or KILL; every other value,
      // including NEW and KILL, is returned unchanged.
      switch (commandType) {
        case CommandType.NewPhone:
        case CommandType.NewMargincall:
          return CommandType.NEW;
        case CommandType.KillPhone:
        case CommandType.KillMargincall:
          return CommandType.KILL;
        default:
          return commandType;
      }
    }
  }
}
