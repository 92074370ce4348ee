using System.Collections;
