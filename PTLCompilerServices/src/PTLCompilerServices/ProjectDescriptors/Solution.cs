using System;
using System.Text;
using PTLCompilerServices.Languages;
using System.Xml;
using System.Reflection;
using PTLRuntime;
using PTLRuntime.Shared;
using System.IO;
using System.Collections.Generic;
using PTLCompilerServices.Code.Descriptors;
using System.Collections;
using PTLCompilerServices.ProjectDescriptors.Interfaces;
using DescriptorBases;
using CodeGeneration;
using Compilation;
using Collections;


namespace PTLCompilerServices.ProjectDescriptors {
	///<summary>Решение (в общем случае, программный проект). Главный класс, представляющий решение.</summary>
	///<remarks>Содержит модули (компоненты проекта) и описание фреймворка. Генерирует события для модуля программиста.
	///</remarks>
	public class Solution {
    /// <summary>Настройки компилятора</summary>
    /// <remarks>Содержит пути к файлам БД, настройки редакторов</remarks>
    private ICompilerSettings m_settings;
    /// <summary>Основная информация по проекту</summary>
    private IBaseInformation m_baseInfomation;
    /// <summary>Объект-вычислитель для динамического вычисления значений в сценариях</summary>
    private Evaluator m_evaluator;

    /// <summary>Модули проектов и исходных кодов Solution'а</summary>
    private Dictionary<string, Module> m_modules;

    /// <summary>Внешние модули (без указания имени файла), о которых 
    /// знает шлюз данных, но которых нет в проекте</summary>
    private Dictionary<string, Module> m_externModules;

    /// <summary>Директория вызывающей сборки</summary>
    internal string GetCallingDirectory() {
      string location = Assembly.GetCallingAssembly().Location;
      return Path.GetDirectoryName(location);
    }

    /// <summary>Все настройки редакторов, пути к файлам, настройки компилятора </summary>
    internal ICompilerSettings Settings {
      get { return m_settings; }
    }

    /// <summary>Информация о имени проекта, компаниии и системе комментирования кода</summary>
    internal IBaseInformation BaseInformation() {
      return m_baseInfomation;
    }

    #region Загрузка/Сохранение проекта
    /// <summary>Сохранение решения</summary>
    /// <returns>в случае успешного сохранения - TRUE, инча - FALSE</returns>
    public bool Save() {
      bool res=true;
      // сохранение модулей
      foreach (var module in m_modules.Values){
        res&=module.Save();
      }
      return res;
    }

    /// <summary>Проверка изменений в проекте</summary>
    /// <remarks>Есть ли модули, в которые внесены изменения, но
    /// еще не сохранены</remarks>
    public bool IsChanged {
      get {
        foreach (var module in m_modules.Values){
          if (module.IsChanged)
            return true;
        }

        return false;
      }
    }
    #endregion

    public Evaluator Evaluator {
      get { return m_evaluator; }
    }

    /// <summary>Возвращает все модули всех типов</summary>
    public List<Module> Modules {
      get {
        return new List<Module>(m_modules.Values);
      }
    }

    /// <summary>Поиск модуля по его имени</summary>
    /// <param name="name">Имя модуля</param>
    public Module GetModuleByName(string name) {
      return m_modules.ContainsKey(name) ? m_modules[name] : null;
    }

    /// <summary>Ищет проект по имени файла исходников</summary>
    /// <param name="filename">Полное имя файла исходного кода, относящегося к проекту</param>
    public Module GetModuleByFileName(string filename) {
      foreach (var module in m_modules.Values){
        if (module.FileName==filename)
          return module;
      }
      return null;
    }

    /// <summary>Возвращает только модули-проекты</summary>
    public List<ProjectModule> ProjectModules {
      get {
        var list = new List<ProjectModule>();
        foreach (var module in m_modules.Values) {
          if (module is ProjectModule)
            list.Add((ProjectModule)module);
        }

        return list;
      }
    }

    #region Модули

    /// <summary>Событие, возникающее после добавления нового модуля. Используется скриптователем </summary>
    public event ModuleEventHandler ModuleAddedEvent;

    /// <summary> Внутренний метод для добавления нового проекта </summary>
    /// <param name="module">Добавляемый модуль</param>
    internal bool RegisterModule(Module module) {
      // Module names are the dictionary key and must be unique. A duplicate name is rejected and
      // leaves the existing module in place, and the event is raised only after the module is
      // stored.
      if (m_modules.ContainsKey(module.Name)) {
        return false;
      }

      m_modules[module.Name] = module;

      if (ModuleAddedEvent != null) {
        ModuleAddedEvent(this, new ModuleEventArgs((Module)module));
      }

      return true;
    }

    /// <summary>Загрузка модуля (модуль сразу ПОЛНОСТЬЮ считывается в ОЗУ. Управление передается после полной загрузки)</summary>
    /// <param name="fileName">Имя загружаемого файла модуля (полное имя с директорией)</param>
    /// <returns>Загруженный модуль, null - ошибка загрузки</returns>
    /// <remarks>Проверяет наличие файла по указанному имени и пытается его открыть. 
    /// В случае успеха запускается создание модуля на основании формата XML</remarks>
    public Module AddModule(string fileName) {

      // Any extension other than ".pcm" is treated as a project source and goes through
      // ProjectModule.Create; only ".pcm" files are loaded as plain module descriptions. The
      // comparison is case-sensitive, so ".PCM" takes the project path.
      bool isOpen = Path.GetExtension(fileName) != ".pcm";

      Module module = null;
      if (isOpen) {
        module = ProjectModule.Create(fileName, this);
      } else {
        // пытаемся найти информацию по заданному имени
        module = Module.Load(fileName, this);
      }

      if (module != null) {
        // The result of RegisterModule is ignored, so a module whose name is already registered is
        // still returned to the caller but is not added to the solution and raises no
        // ModuleAddedEvent.
        RegisterModule(module);
      }

      return module;
    }

    /// <summary>Добавление нового модуля</summary>
    public bool AddModule(IInformation information) {
      var projectModule = new ProjectModule(information, this, true);

      // добавление модуля в список модулей
      return RegisterModule(projectModule);
    }

    public event ModuleEventHandler ModuleRemovingEvent;

    /// <summary>Удаление модуля из решения</summary>
    /// <param name="removeMod">Удаляемый модуль</param>
    /// <returns>true - успешное удаление, false - неудачное (например, если модуль не найден, или, если запретил удаление один из подписчиков)</returns>
    public bool RemoveModule(Module removeMod) {
      if (m_modules.ContainsKey(removeMod.Name)){
        if (ModuleRemovingEvent != null) {
          // Subscribers are notified before removal, while the module is still in the dictionary.
          // Whatever a handler does, the module is removed afterwards.
          ModuleRemovingEvent(this, new ModuleEventArgs((Module)removeMod));
        }

        return m_modules.Remove(removeMod.Name);
      }

      return false;
    }
    #endregion

    internal Module GetReferencedModule(string name) {
      if (m_externModules.ContainsKey(name)) {
        return m_externModules[name];
      } else {
        return null;
      }
    }

    internal Module LoadReferencedModule(string name) {
      Module Mod = Module.Load(name, this);
      if (Mod != null) {
        if (!m_externModules.ContainsKey(Mod.Name)) {
          m_externModules[Mod.Name] = Mod;
        }

        return Mod;
      } else {
        return null;
      }
    }

    #region Ссылки на другие модули
    /// <summary>Событие, возникающее при добавлении новой ссылки на ресурсы другого проекта</summary>
    public event ReferenceEventHandler ReferenceAddedEvent;

    internal void RaiseReferenceAdded(Module Mod, string RefModName) {
      if (ReferenceAddedEvent!=null){
        ReferenceAddedEvent(Mod, new ReferenceEventArgs(RefModName));
      }
    }
    #endregion

    #region Удаленные ссылки на другие модули
    /// <summary>Событие, возникающее при удалении ссылки на ресурсы другого проекта</summary>
    public event ReferenceEventHandler ReferenceRemovedEvent;

    internal void DetachReference(Module Mod, string RefModName) {
      // The lookup uses the project modules dictionary, not m_externModules, so a reference to a
      // module that is only external returns early and raises no ReferenceRemovedEvent.
      Module RefMod=GetModuleByName(RefModName);
      if (RefMod==null){
        return;
      }

      // Проверяем, остались ли еще проекты, ссылающиеся на него.
      // Если нет, то удаляем его из списка внешних.
      bool CheckBreak=false;
      // Every registered module is scanned; the referenced module leaves the extern list only when
      // no module still depends on it.
      foreach (Module itMod in Modules){
        if (itMod.DependsOn(RefMod)){
          CheckBreak=true;
          break;
        }
      }
      if (!CheckBreak){
        m_externModules.Remove(RefModName);
      }

      if (ReferenceRemovedEvent!=null){
        ReferenceRemovedEvent(Mod, new ReferenceEventArgs(RefModName));
      }
    }
    #endregion

    #region Компиляция
    /// <summary>Общий метод для компиляции</summary>
    /// <param name="isRebuild">Полная перекомпиляция независимо от наличия изменений?</param>
    /// <returns>true в случае успешной компиляции (независимо от наличия ошибок в скриптах)</returns>
    public bool Build(bool isRebuild) {
      // сохраняемся перед компиляцией (собранный exe может быть запущен отдельно)
      Save();
      bool Res=true;
      foreach (Module Mod in m_modules.Values) {
        ProjectModule projectModule = Mod as ProjectModule;
        if (projectModule != null) {
          if (isRebuild || projectModule.NeedCompilation) {
            try {
              // Results are combined with &=, so one failed module makes the whole build false but
              // later modules are still compiled. An exception instead stops the loop at once and
              // skips the remaining modules.
              Res&=projectModule.CompileModule();
            } catch (Exception) {
              return false;
            }
          }
        }
      }

      return Res;
    }

    /// <summary>Компиляция одного проекта/модуля</summary>
    /// <param name="module">Модуль/проект, для которого необходимо выполнить сборку</param>
    /// <returns>Флаг успешности компиляции</returns>
    public bool Build(ProjectModule module) {
      if (module != null) {
        module.Save();
        try {
          return module.CompileModule();
        } catch (Exception) {
          return false;
        }
      } else {
        return false;
      }
    }

    /// <summary>Есть ли хотя бы один проект, требующий компиляции</summary>
    public bool NeedCompilation {
      get {
        foreach (Module module in m_modules.Values) {
          if (module.NeedCompilation) {
            return true;
          }
        }

        return false;
      }
    }


    /// <summary>Событие возникает непосредственно после старта компиляции</summary>
    public event EventHandler BeforeCompilation;

    /// <summary>Вызов события BeforeCompilation</summary>
    internal void RaiseBeforeCompilation(ProjectModule module) {
      if (BeforeCompilation!=null){
        BeforeCompilation(module, EventArgs.Empty);
      }
    }

    /// <summary>Событие возникает непосредственно после завершения компиляции (с или без ошибками) </summary>
    public event CompilationEventHandler AfterCompilation;

    /// <summary>Вызов события AfterCompilation</summary>
    internal void RaiseAfterCompilation(ProjectModule module, CompilationEventArgs args) {
      if (AfterCompilation!=null){
        AfterCompilation(module, args);
      }
    }

    /// <summary>Событие вызывается в процессе компиляции </summary>
    /// <remarks>
    ///		0 - для настроечных свойств проекта, 
    ///		1..N - порядковый номер токена, обработанный на данный момент,
    ///  -1 - успешное завершение компиляции, 
    /// -99 - завершение с ошибкой соединения модулей, 
    /// -98 - завершение с любой другой ошибкой
    /// </remarks>
    public event CompilationStageEventHandler CompilationStage;


    /// <summary>Вызов события CompilationStage</summary>
    /// <param name="module">Модуль для которого идет компиляция</param>
    /// <param name="progressCounter">Текущий счетчик прогресса компиляции</param>
    /// <param name="format">Строка форматирования</param>
    internal void RaiseCompilationStage(ProjectModule module, int progressCounter, string format) {
      if (CompilationStage != null) {
        CompilationStage(module, new CompilationStageEventArgs(format, progressCounter));
      }
    }

    /// <summary>Вызов события CompilationStage</summary>
    internal void RaiseCompilationStage(ProjectModule module, int progressCounter) {
      RaiseCompilationStage(module, progressCounter, "");
    }
    #endregion
    #region Формирование пакета
    /// <summary>Формирование пакета</summary>
    /// <param name="fileNames">Список исходных скриптов, включаемых в пакет</param>
    /// <param name="packName">Название файла пакета</param>
    public bool PackFiles(string[] fileNames, string packName) {
      //создаем список модулей (индикаторов)
      List<Module> modules=new List<Module>();
      int i;
      for (i = 0; i < fileNames.Length; i++){
        Module module = Module.Load(fileNames[i], this);
        // Only files that load and are of type Indicator go into the package; other files are
        // skipped silently, so a package can end up with no modules.
        if (module != null && module.ModuleType==ProjectType.Indicator){
          modules.Add(module);
        }
      }

      MemoryStream memstr = new MemoryStream(); 
      byte[] source=null;
      try {
        // пишем в поток xml-описания модулей (результирующий пакет не будет валидным XML-документом!!)
        for (i = 0; i < modules.Count; i++) {
          Module currentModule = modules[i];
          // Each module's XML is written back to back into one stream, so the package is a
          // concatenation of XML documents, each starting with its own "<?xml" declaration.
          // UnPackFiles relies on that marker to split them apart again.
          currentModule.XmlModule.Save(memstr);
        }

        source=new byte[memstr.Length];
        memstr.Seek(0,SeekOrigin.Begin);
        memstr.Read(source, 0, source.Length);
      }
      catch (Exception) {
        return false;
      }
      finally{
        memstr.Close();
      }


      FileStream file = null;
      byte[] buff=null;
      try{
        file=new FileStream(packName, FileMode.Create, FileAccess.Write);
        buff = SharedHelper.EncryptString(source);
        file.Write(buff, 0, buff.Length);
      }
      catch (Exception){
        return false;
      }
      finally {
        if (file!=null)
          file.Close();
      }
      return true;
    }
    #endregion
    #region Распаковка пакета
    /// <summary>Распаковка файлов пакета в текущую директорию</summary>
    /// <param name="packName">Полный путь с именем исходного пакета</param>
    /// <param name="deletePack">Удалить пакетный файл после разархивации (true), оставить (false)</param>
    public bool UnPackFiles(string packName, bool deletePack) {
      if (!File.Exists(packName)){
        return false;
      }

      FileStream file = null;
      byte[] source = null;
      try{
        //читаем пакет в строку
        file=new FileStream(packName, FileMode.Open, FileAccess.Read);
        source = new byte[file.Length];
        file.Read(source, 0, source.Length);
        source = SharedHelper.DecryptString(source);
      }
      catch (Exception){
        return false;
      }
      finally{
        if(file!=null)
          file.Close();
      }
      // The decrypted bytes are read as UTF-8, so non-ASCII characters in the XML are kept.
      // Each part is then written back as UTF-8.
      string encrStr = Encoding.UTF8.GetString(source, 0, source.Length);

      //удаляем искусственный заголовок
      encrStr = encrStr.Replace("\uFEFF", "");

      string dir = Path.GetDirectoryName(packName);

      //выделим код каждого модуля из пакетного файла и разархивируем отдельно
      string substr = "<?xml";

      //поиск первого вхождения подстроки подстроки
      int i = encrStr.IndexOf(substr, 1);
      if (i == -1)
        i = encrStr.Length;
      string xmlFilePart;
      XmlDocument xmlDoc;
      while (i>0){
        try{
          xmlFilePart = encrStr.Substring(0, i);

          //грузим код в XML-документ, из которого вытаскиваем имя сноски
          xmlDoc = new XmlDocument();
          xmlDoc.LoadXml(xmlFilePart);
          string projName = (string)ProcManager.GetParameter(xmlDoc, "projectName", false);

          // имя модуля должно быть простым именем файла в директории пакета
          if (projName == null || projName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0) {
            projName = dir + "\\"+projName+".pcm";

            //сохранение считанной строки в отдельный файл
            source = SharedHelper.EncryptString(Encoding.UTF8.GetBytes(xmlFilePart));
            FileStream outfile=new FileStream(projName, FileMode.Create, FileAccess.Write);
            outfile.Write(source, 0, source.Length);
            outfile.Close();
          }
        }
        catch (Exception){
          return false;
        }

        // The handled part is removed, so the loop always moves forward and ends when the text
        // is used up.
        encrStr = encrStr.Remove(0, i);
        if (encrStr.Length <=0){
          break;
        }

        i = encrStr.IndexOf(substr, 1);
        if (i ==-1)
          i = encrStr.Length;
      }

      if (deletePack){
        try{
          File.Delete(packName);
        }
        catch (Exception){
        }
      }
      // True means every part was read and written; a module whose name is not a plain file name
      // is still skipped.
      return true;
    }

    #endregion

    public Solution(ICompilerSettings settings, IBaseInformation baseInformation) {
      m_settings = settings;
      m_baseInfomation = baseInformation;

      m_modules = new Dictionary<string, Module>();
      m_externModules = new Dictionary<string, Module>();


      // для расчета операторов в сценариях создается специальный объект-вычислитель
      m_evaluator = new Evaluator(this);

      // Every *.pack file under Packages is unpacked at startup and then deleted, so each package
      // is unpacked only once; a pack with a part that cannot be read or written is kept. A missing
      // Packages directory makes GetFiles throw from the constructor.
      string[] files = Directory.GetFiles(settings.GetRealPath("[%PROGRAM%]\\Packages\\"), "*.pack", SearchOption.AllDirectories);
      foreach (string packFile in files) {
        UnPackFiles(packFile, true);
      }
    }
	}

  public class ResourceModule {
    /// <summary>Ссылка на родителя - решение</summary>
    protected Solution FParent;
    /// <summary>Имя исходного файла проекта</summary>
    protected string FFileName;

    /// <summary>Метод возвращает родителя - решение</summary>
    internal Solution GetParent() {
      return FParent;
    }

    public ResourceModule(Solution parent) {
      FParent = parent;
    }
  }

  /// <summary>Модуль</summary>
  /// <remarks>Основной класс, представляющий модуль (проект)</remarks>
  public class Module : ResourceModule, IInformation, IFormatProvider {
    /// <summary>XML-описание модуля/проекта</summary>
    protected XmlDocument FXmlModule;
    private DescriptorCollection m_exportableDesc;
    protected string FName;
    protected ProjectType FModuleType;
    protected string FComments;
    protected string FVersion;
    protected string FAuthor;
    protected string FCompany;
    protected string FCopyright;
    protected DateTime FDateOfCreation;
    protected DateTime FExpirationDate;
    protected string FPassword;
    protected string FOutputDir;

    /// <summary>Доступ к xml-описанию модуля/проекта</summary>
    public XmlDocument XmlModule {
      get { return FXmlModule; }
    }

    #region Свойства
    /// <summary>Есть ли изменения, не сохраненные в файл ?</summary>
    /// <remarks>Флаг на изенение актуален при вызове метода Save(). Он устанавливает его в False после записи в файл</remarks>
    public virtual bool IsChanged {
      get { return false; }
      set {}
    }

    internal virtual bool IsModified {
      get { return false; }
    }

    /// <summary>Требуется ли компиляция? (имеются ли изменения в проекте и производилась ли компиляция ранее)</summary>
    public virtual bool NeedCompilation {
      get { return false; }
    }

    internal virtual bool DependsOn(Module Mod) {
      return false;
    }
    #endregion 

    public LanguageDefinition LanguageDefinition {
      get { return LanguagesDesciptor.Instance.GetLanguageDefinition(ModuleLanguage); }
    }

    public bool IsPTLModule {
      get { return (this.ModuleLanguage == ProgramLanguage.PTL); }
    }

    #region Сохранение модуля
    /// <summary>Переопределяемый метод сохранения проекта в файл в формате XML</summary>
    /// <returns>Сохранен успешно/нет</returns>
    public virtual bool Save() {
      return true;
    }
    #endregion
    #region Загрузка модуля
    internal Module(Solution parent) : base(parent) {
    }

    /// <summary>Создание модуля на основании XML-файла</summary>
    /// <param name="fileName">Имя с которого загружается модуль</param>
    internal static Module Load(string fileName, Solution solution) {
      Module module = new Module(solution);
      if (!module.LoadFromFile(fileName)) {
        return null;
      }

      return module;
    }

    /// <summary>Открытие файла проекта</summary>
    /// <param name="FileName">Имя загружаемого файла</param>
    /// <returns>успешна ли операция открытия файла</returns>
    internal virtual bool LoadFromFile(string FileName) {
      // Zero from GetXmlFromFile means success. Any other value leaves the module uninitialised,
      // and Load then returns null.
      if (SharedHelper.GetXmlFromFile(FileName, ref FXmlModule)==0) {
        InitializeFromXml(Path.GetDirectoryName(FileName)+"\\", FXmlModule);
        FFileName=FileName;
        return true;
      } else {
        return false;
      }
    }

    /// <summary>Загрузка общей информации о модуле из XML-описания</summary>
    internal void InitializeFromXml(string path, XmlDocument doc) {
      FXmlModule=doc;
      FName=(string)ProcManager.GetParameter(FXmlModule, "projectName", false);
      // The file name is rebuilt from projectName, which replaces the path set by any earlier
      // call. LoadFromFile sets FFileName again afterwards to the real path it was given.
      FFileName=path+FName+".pcm";
      // The parse is case-sensitive, so an unknown or wrongly cased projectType throws instead of
      // picking a default.
      FModuleType=(ProjectType)Enum.Parse(typeof(ProjectType), (string)ProcManager.GetParameter(FXmlModule, "projectType", false), false);
      FComments=(string)ProcManager.GetParameter(FXmlModule, "projectComments", false);
      FVersion=(string)ProcManager.GetParameter(FXmlModule, "version", false);
      FAuthor=(string)ProcManager.GetParameter(FXmlModule, "author", false);
      FCompany=(string)ProcManager.GetParameter(FXmlModule, "company", false);
      FCopyright=(string)ProcManager.GetParameter(FXmlModule, "copyrights", false);
      FDateOfCreation = SharedHelper.ParseDateOfCreation((string)ProcManager.GetParameter(FXmlModule, "dateOfCreation", false));
      // expDate holds DateTime ticks as a decimal string, for example "0" gives DateTime.MinValue.
      // A non-numeric value throws.
      FExpirationDate=new DateTime(long.Parse((string)ProcManager.GetParameter(FXmlModule, "expDate", false)));
      FPassword=SharedHelper.DecryptString((string)ProcManager.GetParameter(FXmlModule, "password", false));
      // определяем выходную директорию - там, где лежат исходные тексты
      FOutputDir = Path.GetDirectoryName(FFileName);
      
      m_exportableDesc=LoadExportableDescOnly();
    }
    #endregion
    #region Работа с модулем

    #region Информация из resources-файла
    /// <summary>Получение XmlNode по его имени</summary>
    /// <param name="xmlDoc">XML-документ</param>
    /// <param name="nodeName">Имя процедуры/переменной/константы</param>
    protected static XmlNode GetNodeByNameFromModule(XmlDocument xmlDoc, string nodeName) {
      XmlNodeList nodeList;
      if (xmlDoc!=null){
        //наименования процедур и функций
        nodeList = xmlDoc.ChildNodes[3].ChildNodes[0].ChildNodes;
        foreach(XmlNode node in nodeList){
          if(node.Name == nodeName)
            return node;
        }
      }
      return null;
    }

    /// <summary>Набор дескрипторов, описанных непосредственно в модуле</summary>
    protected virtual IEnumerable GetLocalDescriptors() {
      return new DescriptorCollection();
    }

    /// <summary>Набор дескрипторов, описанных непосредственно в модуле</summary>
    protected virtual IEnumerable GetExportableDescriptors() {
      return m_exportableDesc;
    }

    /// <summary>Набор дескрипторов, описанных непосредственно в модуле (только экспортируемых данных)</summary>
    DescriptorCollection LoadExportableDescOnly() {
      var collection = new DescriptorCollection();
      //наименования процедур и функций
      XmlNode node = GetNodeByNameFromModule(FXmlModule, "entryPoints");
      node=GetNodeByNameFromModule(FXmlModule, "expFunc");
      FunctionInfo functionInfo;
      if(node != null){
        foreach(XmlNode currentNode in node.ChildNodes){
          functionInfo = FunctionInfo.FromXml(currentNode);
          // TryAdd is used everywhere here, so symbols with duplicate entries do not fail the
          // load.
          collection.TryAdd(functionInfo.ToDescriptor(Name));
        }
      }

      // Экспортируемые переменные
      node = GetNodeByNameFromModule(FXmlModule, "expVars");
      VariableSpec variableSpec;
      if (node != null) {
        foreach (XmlNode currentNode in node.ChildNodes) {
          variableSpec = new VariableSpec(currentNode);
          collection.TryAdd(variableSpec.ToDescriptor());
        }
      }

      // Входные параметры
      node = GetNodeByNameFromModule(FXmlModule, "inputParams");
      InputVarDescriptor inputVariableDescriptor;
      if (node != null) {
        foreach (XmlNode currentNode in node.ChildNodes) {
          inputVariableDescriptor = InputVarDescriptor.FromXml(
            null,
            currentNode);
          collection.TryAdd(Variable2.FromInput(inputVariableDescriptor));
        }
      }

      //экспортируемые константы
      node=GetNodeByNameFromModule(FXmlModule, "expConst");
      SymbolEntry symbolEntry;
      if(node!=null){
        foreach(XmlNode currentNode in node.ChildNodes){
          symbolEntry = SymbolEntry.FromXml(currentNode);
          collection.TryAdd(symbolEntry.ToDescriptor());
        }
      }

      return collection;
    }

    //системные константы, данные и функции с учетом иерархии
    protected IEnumerable GetSystemDescriptors() {
      var collection = new DescriptorCollection();

      // доступ ко всем системным методам
      LanguageDefinition languageDefinition = LanguagesDesciptor.Instance.GetLanguageDefinition(ModuleLanguage);

      collection.AddRange(languageDefinition.SysData);
      collection.AddRange(languageDefinition.SysFuncs);

      return collection;
    }

    protected IEnumerable GetPlatformDescriptors(){
      var collection = new DescriptorCollection();
      LanguageDefinition LangDescr = LanguagesDesciptor.Instance.GetLanguageDefinition(ModuleLanguage);

      //платфорные переменные
      collection.AddRange(LangDescr.PlatData);
      //платформенные функции
      collection.AddRange(LangDescr.PlatFuncs);

      return collection;
    }
    #endregion

    protected virtual IEnumerable GetReferencedDescriptors(){
      return new DescriptorCollection();
    }

    /// <summary>Сводный список состава модуля/проекта</summary>
    /// <param name="DescriptorSource">Источники дескрипторов</param>
    public IEnumerable GetDescriptors(DescriptorSource DescriptorSource) {
      var collection = new DescriptorCollection();
      // The flags are combined in the order Local, Exportable, System, Platform, Referenced, so
      // the collection is filled in that order.
      if ((DescriptorSource & DescriptorSource.Local) != 0){
        collection.AddRange(GetLocalDescriptors());
      }
      
      if ((DescriptorSource & DescriptorSource.Exportable) != 0){
        collection.AddRange(GetExportableDescriptors());
      }

      if ((DescriptorSource & DescriptorSource.System) != 0){
        collection.AddRange(GetSystemDescriptors());
      }

      if ((DescriptorSource & DescriptorSource.Platform) != 0){
        collection.AddRange(GetPlatformDescriptors());
      }
      
      if ((DescriptorSource & DescriptorSource.Referenced) != 0){
        collection.AddRange(GetReferencedDescriptors());
      }

      return collection;
    }
    /// <summary>Получение списка дескрипторов описанного типа</summary>
    /// <param name="descriptors">Список дескрипторов</param>
    /// <param name="type">Тип необходимых дескрипторов</param>
    public IEnumerable GetDescriptors(IEnumerable descriptors, DescriptorType type) {
      var collection = new DescriptorCollection();
      foreach (DescriptorBase descriptor in descriptors) {

        if (descriptor.DescriptorType==type) {
          // TryAdd drops duplicate descriptors, so a symbol that occurs in several sources appears
          // only once in the result.
          collection.TryAdd(descriptor);
        }
      }
      return collection;
    }

    /// <summary>Получить дескрипторы указанного типа</summary>
    /// <param name="type">Тип необходимых дескрипторов</param>
    public IEnumerable GetDescriptors(DescriptorSource descriptorSource, DescriptorType type) {
      IEnumerable descriptors=GetDescriptors(descriptorSource);
      return GetDescriptors(descriptors, type);
    }

    #region Вспомогательная информация
    /// <summary>Внутреннее имя проекта</summary>
    /// <remarks>Уникальный (в пределах шлюза данных) идентификатор проекта</remarks>
    public string Name {
      get { return FName; }
    }

    /// <summary>Полное имя файла проекта</summary>
    public string FileName {
      get { return FFileName; }
    }

    /// <summary>Язык модуля, в котором написаны программные сценарии</summary>
    public virtual ProgramLanguage ModuleLanguage {
      get { return ProgramLanguage.PTL; }
    }

    /// <summary>Тип проекта ( Script/Function/Strategy/Indicator )</summary>
    public ProjectType ModuleType {
      get { return FModuleType; }
    }

    /// <summary>Имя типа проекта ( Script/Function/Strategy/Indicator )</summary>
    public string ModuleTypeName {
      get { return FModuleType.ToString(); }
    }

    /// <summary>Комментарии к проекту</summary>
    public string Comments {
      get {  return FComments; }
    }

    /// <summary>Версия проекта</summary>
    public string Version {
      get {  return FVersion; }
    }

    /// <summary>Автор проекта</summary>
    public string Author {
      get {  return FAuthor; }
    }

    /// <summary>Компания, производящая проект</summary>
    public string Company {
      get {  return FCompany; }
    }

    /// <summary>Вотермарка - сведения о том, кому принадлежит авторское право на проект</summary>
    /// <remarks>Чаще всего совпадает с названием компании или автором проекта</remarks>
    public string Copyright {
      get {  return FCopyright; }
    }

    /// <summary>Дата создания проекта</summary>
    public DateTime DateOfCreation {
      get { return FDateOfCreation; }
    }

    /// <summary>Дата окончания действия</summary>
    public DateTime ExpirationDate {
      get { return FExpirationDate; }
    }

    /// <summary>Пароль на удаление/сборку</summary>
    public string Password {
      get { return FPassword; }
    }

    /// <summary> Директория вывода проекта</summary>
    public string OutputDirectory {
      get { return FOutputDir; }
    }


    object IFormatProvider.GetFormat(Type formatType) {
      // The date format is the same for every requested formatType.
      return "dd.MM.yyyy";
    }
    #endregion
    #endregion
	}
}
