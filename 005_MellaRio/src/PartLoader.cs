using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// 从XML文档中加载指定名称项的状态
/// </summary>
internal class PartLoader
{
          /// <summary>
          /// 文件索引
          /// </summary>
          private FileIndex fileIndex;
          /// <summary>
          /// 接收项状态的工作表
          /// </summary>
          private Worksheet2 worksheet;
          /// <summary>
          /// 项的名称
          /// </summary>
          private string name;
          /// <summary>
          /// 一个XML文档
          /// </summary>
          private System.Xml.XmlDocument document;

          /// <summary>
          /// 为指定的文件索引构造一个新的加载器
          /// </summary>
          /// <param name="index">指定的文件索引</param>
          /// <param name="name">项的名称</param>
          internal  PartLoader(FileIndex index, string name) {
            //文件索引
            this.fileIndex = index;
            //工作表
            this.worksheet = index.RootNode;
            //项的名称
            this.name = name;
          }

          /// <summary>
          /// 从文档加载项状态
          /// </summary>
          /// <param name="document">XML文档</param>
          internal  void LoadDocument(System.Xml.XmlDocument document) {
            //XML文档
            this.document = document;
            //执行加载
            this.Load();
          }

          /// <summary>
          /// 添加一个项状态并从文档读取其标志
          /// </summary>
          private  void Load() {
            //项状态记录
            ItemState state = new ItemState();
            //项的名称
            state.name = this.name;
            //工作表的项状态增加一笔
            this.worksheet.GetItemStates().Add(state);
            //获取文档中的相关元素
            System.Xml.XmlNodeList nodes = this.document.GetElementsByTagName(RecordTableEnumerator.b("", 2));
            //若文档中不存在该元素
            if (nodes == null)
            {
              //退出当前处理
              return;
            }
            //若元素不止一个
            if (nodes.Count != 1)
            {
              //退出当前处理
              return;
            }
            //获取首部元素
            System.Xml.XmlElement element = (System.Xml.XmlElement)nodes.Item(0);
            //当属性值匹配时
            if (CodeTranslator.GetAttributeValue(element, RecordTableEnumerator.b("", 2)) == RecordTableEnumerator.b("", 2))
            {
              //则不处于活动状态
              state.active = false;
            }
            //当属性值匹配时
            if (CodeTranslator.GetAttributeValue(element, RecordTableEnumerator.b("", 2)) == RecordTableEnumerator.b("", 2))
            {
              //则不可见
              state.visible = false;
            }
          }
}
