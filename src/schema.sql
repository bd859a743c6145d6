CREATE TABLE [Empresa] ([EmpresaId] BIGINT NOT NULL PRIMARY KEY, [EmpresaRUC] DECIMAL(12) NOT NULL,
   [EmpresaComienzoFacturacion] DATETIME NOT NULL);
CREATE TABLE [EmpresaParametros] ([EmpresaId] BIGINT NOT NULL, [EmpresaParametroCode] VARCHAR(40) NOT NULL,
   [EmpresaParametroValor] VARCHAR(500) NOT NULL, PRIMARY KEY ([EmpresaId], [EmpresaParametroCode]));
CREATE TABLE [CFERecibido] ([EmpresaId] BIGINT NOT NULL, [CFERecibidoRUCEmisor] DECIMAL(12) NOT NULL,
   [CFERecibidoTipo] SMALLINT NOT NULL, [CFERecibidoSerie] VARCHAR(2) NOT NULL, [CFERecibidoNro] DECIMAL(7) NOT NULL,
   [CFERecibidoFchEmis] DATETIME NOT NULL,
   PRIMARY KEY ([EmpresaId], [CFERecibidoRUCEmisor], [CFERecibidoTipo], [CFERecibidoSerie], [CFERecibidoNro]));
