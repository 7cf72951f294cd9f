using System;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents an example text provider.
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "13.1.581.0")]
  public class JsonExampleTextProvider : IExampleTextProvider {
    /// <summary>
    /// Gets the example text.
    /// </summary>
    public string ExampleText => "{\r\n    \"Version\": \"2012-10-17\",\r\n    \"Statement\": [{\r\n        \"Effect\": \"Allow\",\r\n        \"Action\": [\"logs:CreateLogGroup\",\r\n            \"logs:CreateLogStream\",\r\n            \"logs:PutLogEvents\"\r\n        ],\r\n        \"Resource\": \"arn:aws:logs:*:*:*\"\r\n    }, {\r\n        \"Effect\": \"Allow\",\r\n        \"Action\": [\"s3:GetObject\",\r\n            \"s3:PutObject\"\r\n        ],\r\n        \"Resource\": [\"arn:aws:s3:::wangtao/*\"]\r\n    }]\r\n}";
  }
}
